/*
 * Stands in for the JavaVM binding that attaches the calling thread to the Java VM before Android
 * bridge calls. There is no Java VM here: the call is recorded and answers 0 (attached).
 */
using SdkStandIns;

public static class JavaVM {
  public static int AttachCurrentThread() {
    SdkCalls.record("JavaVM", "AttachCurrentThread");
    return 0;
  }
}
