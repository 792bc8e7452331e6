/*
 * Tapjoy display ad sizes; each member's DescriptionAttribute holds its pixel size as text,
 * readable through reflection.
 */
using System.ComponentModel;
using UnityEngine;

/**
 * Tapjoy ad size enum.
 */
public enum TapjoyDisplayAdSize
{
    [DescriptionAttribute("320x50")] SIZE_320X50,
    [DescriptionAttribute("640x100")] SIZE_640X100,
    [DescriptionAttribute("768x90")] SIZE_768X90,
}
