/*
 * Exposes ConsumeSounds, a string-to-string map of sound entries for animation events.
 */
namespace CYDAVIK.PetPark.V1.Interfaces
{
    using System.Collections.Generic;

    public interface IAnimationEventAudio
    {
        Dictionary<string, string> ConsumeSounds { get; }
    }
}
