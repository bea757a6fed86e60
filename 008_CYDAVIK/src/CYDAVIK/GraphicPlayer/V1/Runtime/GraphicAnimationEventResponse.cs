namespace CYDAVIK.GraphicPlayer.V1.Runtime
{
    /// <summary>
    /// Handed to a listener: the animation, the event type and the frame it happened on.
    /// </summary>
    public class GraphicAnimationEventResponse
    {
        public GraphicAnimation animation;
        public GraphicAnimationEventParams.GraphicEventType eventType;
        public int frame;
        public string eventName;
    }
}
