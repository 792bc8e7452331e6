/*
 * What a test run gathers: how many test methods ran and every exception they threw, in order.
 */
using System;
using System.Collections.Generic;

namespace UnitTest {
  public class TestResult {
    private int m_run_count = 0;
    private List<Exception> m_error_list = new List<Exception>();

    public List<Exception> ErrorList {
      get { return m_error_list; }
    }

    /// <summary>
    /// Counts one more test method run.
    /// </summary>
    public void add_run() {
      ++m_run_count;
    }

    public string get_summary() {
      if (m_error_list.Count == 0) {
        return "All " + m_run_count + " tests passed.";
      }

      return m_run_count + " tests run, " + m_error_list.Count + " failed.";
    }
  }
}
