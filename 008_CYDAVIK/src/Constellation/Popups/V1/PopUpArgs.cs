namespace Constellation.Popups.V1
{
    /// <summary>
    /// Base for the arguments a popup is opened with (OpenPopupSC hands them to the popup).
    /// Each popup that takes arguments declares its own subclass.
    /// </summary>
    public abstract class PopUpArgs
    {
    }
}
