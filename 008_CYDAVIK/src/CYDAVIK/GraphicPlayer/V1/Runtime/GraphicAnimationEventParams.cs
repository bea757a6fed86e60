namespace CYDAVIK.GraphicPlayer.V1.Runtime
{
    /// <summary>
    /// What a listener waits for: the end of the animation, a frame, or a timeline event by name.
    /// </summary>
    public class GraphicAnimationEventParams
    {
        public enum GraphicEventType
        {
            ANIMATION_COMPLETE_EVENT,
            FRAME_EVENT,
            TIMELINE_EVENT
        }

        public int frameEventValue;
        public string timeLineEventName;
    }
}
