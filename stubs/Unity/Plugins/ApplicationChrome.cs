// Stand-in for the ApplicationChrome helper script (Android status bar state, kept in a property).
public static class ApplicationChrome
{
	public enum States { Visible, Hidden }

	public static States statusBarState { get; set; }
}
