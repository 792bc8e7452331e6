/*
 * The start: does the host's part of the Unity player and no more. It builds the first level
 * (default "GameSelection"), runs the player loop and reads commands from standard input, one a
 * line: tap NAME, touch X Y, wait SECONDS, move NAME X Y Z, key NAME, pause, resume, native OBJECT
 * METHOD ARG, quit. PlayerPrefs are kept in a file between runs (PLAYER_PREFS, default
 * player-prefs.txt), and the app's persistent data in the folder beside it. The screen is
 * SCREEN=WIDTHxHEIGHT pixels (default 480x800), as a device has its own.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program {
  public static int Main(string[] args) {
    string level = args.Length > 0 ? args[0] : "GameSelection";
    PlayerPrefs.FilePath = Environment.GetEnvironmentVariable("PLAYER_PREFS") ?? "player-prefs.txt";
    Application.persistentDataPath = PlayerPrefs.FilePath + ".data";
    string[] screen = (Environment.GetEnvironmentVariable("SCREEN") ?? "480x800").Split('x');
    Screen.width = int.Parse(screen[0]);
    Screen.height = int.Parse(screen[1]);
    Levels.Start(level);
    string line;
    while (!Host.QuitRequested && (line = Console.ReadLine()) != null) {
      if (!Run(line)) {
        Console.WriteLine("? " + line);
      }
    }
    Host.Quit();
    return 0;
  }

  /// <summary>Carries out one command line; false when it is not understood.</summary>
  public static bool Run(string line) {
    string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
    if (w.Length == 0 || w[0].StartsWith("#")) {
      return true;
    }
    Console.WriteLine("> " + line.Trim());
    switch (w[0]) {
      case "tap":
        return w.Length == 2 && Levels.Tap(w[1]);
      case "touch":
        return w.Length == 3 && Levels.Touch(new Vector2(f(w[1]), f(w[2])));
      case "wait":
        Host.Run(float.Parse(w[1], CultureInfo.InvariantCulture));
        return true;
      case "move":
        return w.Length == 5 && Levels.Move(w[1], new Vector3(f(w[2]), f(w[3]), f(w[4])));
      case "key":
        Input.QueueKey((KeyCode) Enum.Parse(typeof(KeyCode), w[1]));
        Host.Frame();
        return true;
      case "pause":
        Host.Pause(true);
        PlayerPrefs.Save();
        return true;
      case "resume":
        Host.Pause(false);
        Host.Frame();
        return true;
      case "native":
        Host.UnitySendMessage(w[1], w[2], string.Join(" ", w.Skip(3)));
        Host.Frame();
        return true;
      case "quit":
        Host.Quit();
        return true;
    }
    return false;
  }

  private static float f(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
}
