/*
 * Checks for test methods. A failed check throws a TestException whose Description names the check,
 * its message and the test method it failed in; TestCase.run records it.
 */
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnitTest {
  public class Assert {
    // The checks are not inlined: TestException keeps the frame two above its constructor, which
    // is the test method only while each check is a frame of its own.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void isTrue(bool test_value, string message) {
      if (!test_value) {
        TestException e = new TestException(message);
        e.Description = describe("isTrue", message, e.StackFrame);
        throw e;
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void isNotNull(object test_object, string message) {
      if (test_object == null) {
        TestException e = new TestException(message);
        e.Description = describe("isNotNull", message, e.StackFrame);
        throw e;
      }
    }

    private static string describe(string check_name, string message, StackFrame frame) {
      string description = "Assert." + check_name + " failed: " + message;
      MethodBase method = frame != null ? frame.GetMethod() : null;
      if (method != null && method.DeclaringType != null) {
        description += " in " + method.DeclaringType.Name + "." + method.Name;
        // File and line are known only when debug symbols are.
        if (frame.GetFileName() != null) {
          description += " (" + frame.GetFileName() + ":" + frame.GetFileLineNumber() + ")";
        }
      }
      return description;
    }
  }
}
