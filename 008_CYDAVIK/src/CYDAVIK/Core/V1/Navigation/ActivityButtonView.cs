namespace CYDAVIK.Core.V1.Navigation
{
    /// <summary>
    /// The view of an activity button, bound to its ActivityNavigationButton; pressing it opens
    /// the activity.
    /// </summary>
    public class ActivityButtonView : PageButtonView
    {
    }
}
