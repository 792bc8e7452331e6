/*
 * The machine levels (China, Japan, Europe), as their scenes hold them.
 */
using System;
using UnityEngine;

public static partial class Scenes {
  public static void Machine(string level) {
    MachineMenus(level);
    MachineShop(level);
  }

  static partial void MachineMenus(string level);
  static partial void MachineShop(string level);
}
