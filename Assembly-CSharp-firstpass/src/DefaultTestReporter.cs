/*
 * The test runner's default reporter. It overrides both TestReporter hooks, so neither the summary
 * nor the failures reach the console.
 */
using System;
using UnityEngine;
using UnitTest;

public class DefaultTestReporter : TestReporter {
  protected override void log_summary() {
  }

  protected override void log_failure(Exception error) {
    if (error != null) {
      string msg = String.Empty;
      if (typeof(TestException) == error.GetType()) {
        TestException e = error as TestException;
        msg = e.Description;
      }
    }
  }
}
