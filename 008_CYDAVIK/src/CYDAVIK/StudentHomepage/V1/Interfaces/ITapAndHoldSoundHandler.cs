/*
 * Tap and hold audio handler; Populate's hover time defaults to 0.3.
 */
namespace CYDAVIK.StudentHomepage.V1.Interfaces
{
    public interface ITapAndHoldSoundHandler
    {
        bool IsTapAndHold { get; }
        void Populate(string audioUrl, float timeToHover = 0.3f);
    }
}
