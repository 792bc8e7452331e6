/*
 * The GameSelection and Loading levels, as their scenes hold them.
 */
using System;
using UnityEngine;

public static partial class Scenes {
  public static void GameSelection() {
    GameSelectionMenus();
  }

  public static void Loading() {
  }

  static partial void GameSelectionMenus();
}
