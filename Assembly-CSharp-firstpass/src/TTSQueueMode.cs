/// <summary>
/// Two queue modes, Flush and Add; Flush is zero and so the default.
/// </summary>
public enum TTSQueueMode
{
    Flush,
    Add
}
