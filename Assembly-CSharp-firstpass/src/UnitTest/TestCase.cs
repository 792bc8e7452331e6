/*
 * The base of every test class. TestSuite makes one instance per marked method and names that
 * method with set_test_method; run then calls it by reflection on this instance, counts it in the
 * result and keeps whatever it throws, so one failing test never stops the run.
 */
using System;
using System.Reflection;

namespace UnitTest {
  public class TestCase {
    /// <summary>
    /// The name of the public method this instance runs.
    /// </summary>
    private string m_test_method;

    public TestCase() {
    }

    public void set_test_method(string method_name) {
      m_test_method = method_name;
    }

    /// <summary>
    /// Runs the test method and adds its outcome to the result; a null result starts a new one.
    /// </summary>
    /// <returns>The result passed in, or the new one.</returns>
    /// <param name="result">Result.</param>
    public TestResult run(TestResult result) {
      if (result == null) {
        result = new TestResult();
      }

      result.add_run();
      try {
        MethodInfo method = GetType().GetMethod(m_test_method, Type.EmptyTypes);
        if (method == null) {
          throw new Exception("Test method " + GetType().Name + "." + m_test_method + " was not found.");
        }
        method.Invoke(this, null);
      } catch (TargetInvocationException e) {
        // Reflection wraps what the test threw; the inner exception keeps its own type, so a
        // TestException is still reported with its description.
        result.ErrorList.Add(e.InnerException != null ? e.InnerException : e);
      } catch (Exception e) {
        result.ErrorList.Add(e);
      }

      return result;
    }
  }
}
