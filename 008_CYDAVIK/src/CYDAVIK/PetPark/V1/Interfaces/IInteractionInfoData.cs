/*
 * Per-interaction assets: icon, rollover, cursor images, particle and animation event audio.
 */
namespace CYDAVIK.PetPark.V1.Interfaces
{
    public interface IInteractionInfoData
    {
        string Icon { get; }
        string Rollover { get; }
        IInteractionCursorData Cursor { get; }
        string Particle { get; }
        IAnimationEventAudio EventAudio { get; }
    }
}
