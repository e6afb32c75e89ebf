// Stand-in for NGUI's EventDelegate (the plug-in is not on this machine): a callback kept in a list and
// called by Execute.
using System.Collections.Generic;

public class EventDelegate
{
    public delegate void Callback();

    private readonly Callback _callback;

    public EventDelegate(Callback callback)
    {
        _callback = callback;
    }

    public void Execute()
    {
        if (_callback != null) _callback();
    }

    /// <summary>Calls each delegate of the list; the list may change while it runs.</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (EventDelegate del in list.ToArray())
        {
            if (del != null) del.Execute();
        }
    }
}
