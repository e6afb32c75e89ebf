/// <summary>
/// Names of the chapter events sent once per device; each member's name is the event name.
/// </summary>
public enum TrackerEventType
{
    StartChapter,
    EndChapter
}
