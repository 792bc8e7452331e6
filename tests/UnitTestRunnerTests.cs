/*
 * Runs the in-game unit test manager with a reporter that captures its result, then checks that
 * result for the AppIDs checks. One test runs against the shipped asset, and the other against an
 * edited copy placed at the front of the Resources folder list. The AppIDs singleton is cleared in
 * both the constructor and Dispose, so each test loads the IDs afresh.
 */
using System;
using System.IO;
using System.Linq;
using UnitTest;
using Assert = Xunit.Assert;
using UnityEngine;
using Xunit;

public class UnitTestRunnerTests : IDisposable {
  private class Capture : TestReporter {
    public TestResult Got;
    /// <summary>
    /// Only the summary is kept, so failures are read from the result's ErrorList.
    /// </summary>
    protected override void log_summary() { Got = Result; }
    protected override void log_failure(Exception error) { }
  }

  /// <summary>
  /// A new GUID in each test instance gives each test its own folder.
  /// </summary>
  private readonly string m_folder = Path.Combine(Path.GetTempPath(), "appids-" + Guid.NewGuid().ToString("N"));

  public UnitTestRunnerTests() {
    TestSupport.SetStatic(typeof(AppIDs), "s_instance", null);
  }

  public void Dispose() {
    Resources.Folders.Remove(m_folder);
    TestSupport.SetStatic(typeof(AppIDs), "s_instance", null);
  }

  private static TestResult run() {
    var reporter = new Capture();
    UnitTestManager.execute_unit_tests(reporter);
    return reporter.Got;
  }

  [Fact]
  public void Runner_runs_AppIDs_checks_against_the_shipped_asset() {
    TestResult result = run();

    Assert.Empty(result.ErrorList);
    Assert.Equal("All 2 tests passed.", result.get_summary());
  }

  [Fact]
  public void Runner_reports_a_lost_AppIDs_value_as_a_failure_with_its_description() {
    Directory.CreateDirectory(m_folder);
    string shipped = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "AppIDs.json"));
    // Blanking this one value should fail only the string id check, which gives 1 failure out of
    // 2.
    File.WriteAllText(Path.Combine(m_folder, "AppIDs.json"), shipped.Replace("\"coinpusher_android\"", "\"\""));
    Resources.Folders.Insert(0, m_folder);

    TestResult result = run();

    Assert.Equal("2 tests run, 1 failed.", result.get_summary());
    TestException failure = Assert.IsType<TestException>(result.ErrorList.Single());
    Assert.Contains("App IDs string id check", failure.Description);
  }
}
