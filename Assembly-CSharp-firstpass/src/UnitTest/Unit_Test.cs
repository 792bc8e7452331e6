/*
 * A small test runner driven by reflection. UnitTestManager scans every loaded assembly for
 * classes that derive directly from TestCase and have a parameterless constructor. For each method
 * marked with UnitTestMethod, TestSuite creates a fresh instance and tells it which method to run.
 * The suite passes one TestResult through every case, starting from null, and hands the final
 * value to a TestReporter, which prints a summary and then each collected error. TestException
 * records a stack frame near where it was created, so a failure can point at its source.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using UnityEngine;

namespace UnitTest {
  public class TestException : Exception {
    /// <summary>
    /// This is inset one to detail where the error was.
    /// </summary>
    /// <value>The description.</value>
    private string m_description;
    public string Description { get { return m_description; } set { m_description = value; } }

    /// <summary>
    /// This is to log as much info to where the exception was thrown 
    /// as possible	
    /// </summary>
    /// <value>The method info.</value>
    private StackFrame m_frame;
    public StackFrame StackFrame { get { return m_frame; } }

    public TestException(string msg) : base(msg) {
      // Skips this constructor (frame 0) and its direct caller (frame 1) and keeps frame 2, the
      // caller's caller; with fewer than three frames, m_frame stays null.
      int BACKSTEPS = 2;

      // true asks for file and line details, which appear only when debug symbols are available.
      StackTrace trace = new StackTrace(true);
      if (trace == null) {
        return;
      }
      StackFrame callFrame = null;
      // Works the same as reading frame BACKSTEPS directly, and stops once that frame is non-null.
      for (int i = 0; i < trace.FrameCount; ++i) {
        if (i != BACKSTEPS) {
          continue;
        } else {
          callFrame = trace.GetFrame(i);
          if (callFrame != null) {
            m_frame = callFrame;
            break;
          }
        }
      }
    }
  }

  /// <summary>
  /// Test reporter.
  ///
  /// Prints out details about the test run.  By default just prints out a summary of test
  /// results if there are failures or a success case.
  ///
  /// Overriding the log_summary method will allow you to log the test report to a file or email the results.
  /// Reporting will happen after run.
  ///
  /// Further type checking of errors can be added by overriding log_failure.
  /// See DefaultTestReporter for how we set this up.
  /// </summary>
  public class TestReporter {
    /// <summary>
    /// The test's result.
    /// </summary>
    protected TestResult m_result;
    protected TestResult Result {
      get { return m_result; }
    }

    /// <summary>
    /// Logs the test results.
    /// </summary>
    /// <param name="result">Result.</param>
    public virtual void log_results(TestResult result) {
      // Stored so that overriding hooks can read it through Result.
      m_result = result;
      log_summary();

      if (m_result != null) {
        // Each error goes to log_failure in list order; a null result skips this, since
        // log_summary has already reported it.
        foreach (Exception error in m_result.ErrorList) {
          log_failure(error);
        }
      }
    }

    /// <summary>
    /// Logs the summary of the test's results.
    /// This will happen immediately after a test run.
    /// </summary>
    protected virtual void log_summary() {
      if (m_result == null) {
        Console.WriteLine("No test results to report, did you add test cases to the test suite?");
      } else {
        Console.WriteLine(m_result.get_summary() + "\n");
      }
    }

    /// <summary>
    /// Logs the failure.
    /// Further type checking of exception errors can be done here.
    /// </summary>
    /// <param name="error">Error.</param>
    protected virtual void log_failure(Exception error) {
      if (error != null) {
        // An exact type match, so subclasses of TestException skip the description line but still
        // get the full print below.
        if (typeof(TestException) == error.GetType()) {
          TestException e = error as TestException;
          Console.WriteLine(e.Description);
        }
        Console.WriteLine(error + "\n");
      }
    }
  }

  /// <summary>
  /// Container for an array of test cases.
  /// Used to kickoff all unit tests in one run.
  /// </summary>
  public class TestSuite {
    /// <summary>
    /// One entry per test method, each with its own TestCase instance, so tests do not share
    /// fields.
    /// </summary>
    private List<TestCase> m_tests;

    public TestSuite() {
      m_tests = new List<TestCase>();
    }

    ~TestSuite() {
      m_tests = null;
    }

    /// <summary>
    /// Adds all tests found in this class that contains tests.
    /// Uses reflection as if we are running outside of Unity (TestStandalone namespace) we can't use 
    /// the MonoScript class.
    /// </summary>
    /// <param name="test">Test.</param>
    public void add_all_tests_from_case(TestCase test) {
      if (test == null) {
        throw new Exception("Invalid test case encountered.");
      }

      // GetMethods returns only public methods, inherited ones included, so a marked method must
      // be public to be found.
      Type type = test.GetType();
      // Attempt to find all the methods with UnitTestMethod attributes
      // and create instances of the class to then add to our tests list.
      MethodInfo[] methods = type.GetMethods();
      foreach (MethodInfo method in methods) {
        // false ignores attributes declared on base versions of overridden methods.
        var attributes = method.GetCustomAttributes(typeof(UnitTestMethod), false);
        foreach (var attribute in attributes) {
          Attribute a = attribute as Attribute;
          if (a != null) {
            // Invoke(null) passes no arguments, so the public constructor without parameters is used.
            ConstructorInfo ctor = type.GetConstructor(Type.EmptyTypes);
            if (ctor != null) {
              TestCase instance = ctor.Invoke(null) as TestCase;
              // Binds this instance to exactly one method name.
              instance.set_test_method(method.Name);
              m_tests.Add(instance);
            }
          }
        }
      }
    }

    /// <summary>
    /// Runs the tests and returns the accumulated results.
    /// </summary>
    /// <param name="result">Result.</param>
    public TestResult run(TestResult result) {
      foreach (TestCase test in m_tests) {
        // Each case receives the previous case's result and returns the updated one; with no
        // cases, the value passed in comes back unchanged.
        result = test.run(result);
      }

      return result;
    }
  }

  /// <summary>
  /// AllowMultiple is false, so each method yields at most one suite entry.
  /// </summary>
  [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
  public class UnitTestMethod : Attribute {
    public UnitTestMethod() {
    }
  }

  public class UnitTestManager {
    /// <summary>
    /// Executes the unit tests.
    /// </summary>
    public static void execute_unit_tests(TestReporter reporter = null) {
      // Raises logging to verbose for the whole run; the earlier level is not restored.
      DebugManager.LogLevel = LogLevel.LogVerbose;
      TestSuite suite = new TestSuite();
      var assemblies = AppDomain.CurrentDomain.GetAssemblies();
      foreach (Assembly assembly in assemblies) {
        Type[] types = assembly.GetTypes();
        foreach (Type type in types) {
          // Comparing BaseType admits only direct subclasses of TestCase, so a test class derived
          // from another test class is not found.
          if (type.BaseType == typeof(TestCase) && type.GetConstructor(Type.EmptyTypes) != null) {
            // This instance only supplies the type; add_all_tests_from_case builds separate
            // instances that actually run.
            TestCase test = Activator.CreateInstance(type) as TestCase;
            if (test == null) {
              continue;
            } else {
              suite.add_all_tests_from_case(test);
            }
          }
        }
      }

      // The run starts from null; if no test case replaces it, the reporter prints its no-results
      // message.
      TestResult results = suite.run(null);
      if (reporter == null) {
        // Without a given reporter, DefaultTestReporter is used, and its overrides print nothing.
        reporter = new DefaultTestReporter();
      }
      reporter.log_results(results);
    }
  }
}
