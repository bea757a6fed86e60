using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Navigation
{
    /// <summary>
    /// Asks to open the activity with this id. Not kept in history.
    /// </summary>
    public class OpenActivityIC : InputCommand
    {
        public OpenActivityIC(int activityId)
        {
            this.activityId = activityId;
        }

        public int activityId { get; private set; }

        public override bool IsCommandForHistory()
        {
            return false;
        }

        public override string ToString()
        {
            return string.Format("{0}:{1}", GetType().Name, activityId);
        }
    }
}
