/// <summary>
/// Webview orientation, and the screen edge used for transitions, where None is 0.
/// </summary>
public enum UniWebViewOrientation
{
	Portrait = 0,
	LandScape = 1,
}

public enum UniWebViewTransitionEdge
{
	None = 0,
	Top = 1,
	Left = 2,
	Bottom = 3,
	Right = 4,
}
