// Stand-in for NGUI's EventDelegate (a callback kept in NGUI event lists such as UIToggle.onChange).
public class EventDelegate
{
	public delegate void Callback();

	public EventDelegate(Callback call)
	{
	}
}
