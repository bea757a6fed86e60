/*
 * Swipe directions. NONE is 0, so it is the default value of an unset field.
 */
namespace CYDAVIK.DalneTia.MyRoom.Input
{
	public enum SwipeDirection
	{
		NONE = 0,
		UP = 1,
		DOWN = 2,
		LEFT = 3,
		RIGHT = 4,
	}
}
