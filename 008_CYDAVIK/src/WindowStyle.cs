/// <summary>
/// Popup window styles. COUNT (8) equals the number of real styles.
/// </summary>
public enum WindowStyle
{
	DEFAULT = 0,
	DARK_BLUE_YES_NO_IMAGE = 1,
	LIGHT_BLUE_OK_IMAGE = 2,
	DEFAULT_WHITE_OK = 3,
	LIGHT_BLUE_OK = 4,
	LIGHT_BLUE_YES_NO = 5,
	DARK_BLUE_YES_NO = 6,
	WITH_MOUSE_OK = 7,
	COUNT = 8,
}
