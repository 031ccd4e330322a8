// Stand-in for NGUI's EventDelegate (a callback kept in NGUI event lists such as UIToggle.onChange).
using System.Collections.Generic;

public class EventDelegate
{
    public delegate void Callback();

    readonly Callback _call;

    public EventDelegate(Callback call)
    {
        _call = call;
    }

    public bool Execute()
    {
        if (_call == null)
            return false;
        _call();
        return true;
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
            return;
        foreach (var del in list.ToArray())
            del?.Execute();
    }
}
