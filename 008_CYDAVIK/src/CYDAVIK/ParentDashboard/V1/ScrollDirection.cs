/*
 * Internal scroll direction setting; default(ScrollDirection) is Horizontal, not None, because
 * Horizontal is value zero.
 */
namespace CYDAVIK.ParentDashboard.V1
{
	internal enum ScrollDirection
	{
		Horizontal,
		Vertical,
		Omni,
		None
	}
}
