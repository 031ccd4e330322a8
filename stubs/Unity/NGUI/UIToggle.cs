// Stand-in for NGUI's UIToggle (a checkbox whose value changes run onChange).
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
    public List<EventDelegate> onChange = new List<EventDelegate>();

    bool _value;

    public bool value
    {
        get { return _value; }
        set
        {
            if (_value == value)
                return;
            _value = value;
            EventDelegate.Execute(onChange);
        }
    }
}
