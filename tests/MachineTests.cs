using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>G4-G10, G21: the machines as a player meets them, and the rules those jobs rest on.</summary>
public class MachineTests : IDisposable {
  private readonly StringWriter m_log = new StringWriter();
  private string m_folder;

  public MachineTests() {
    PlayerPrefs.FilePath = null;
    Debug.Out = m_log;
    GameState.m_machine_is_locked = false;
    GameState.is_new_player = false;
    TestSupport.SetStatic(typeof(GameState), "s_regen_limit_grandfathering_checked", false);
    // Another job's data (billing, ads), which these levels load but these tests don't use: a blank stand-in where it is missing.
    foreach (string asset in new[] { "IAPManager|{\"components\": [{\"type\": \"IAPManager\"}]}", "AdSystemConfig|{\"type\": \"AdSystemConfig\"}" }) {
      string[] a = asset.Split('|');
      if (Resources.Load(a[0]) == null) {
        m_folder = m_folder ?? Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "machine-" + Guid.NewGuid().ToString("N"))).FullName;
        File.WriteAllText(Path.Combine(m_folder, a[0] + ".json"), a[1]);
      }
    }
    if (m_folder != null) {
      Resources.Folders.Add(m_folder);
    }
  }

  public void Dispose() {
    Debug.Out = Console.Out;
    if (m_folder != null) {
      Resources.Folders.Remove(m_folder);
    }
  }

  private string log() { return m_log.ToString(); }

  [Fact]
  public void China_starts_through_Loading_without_an_exception() {
    PlayerPrefs.SetInt("China_not_a_fresh_install", 1);
    Levels.Start("GameSelection");
    Program.Run("tap ChinaPlayButton");
    Program.Run("wait 2");

    Assert.Equal("China", Application.loadedLevelName);
    Assert.DoesNotContain("Exception", log());
    Assert.Equal(45, GameState.spawner_script.Get_Total_Coins());
  }
}
