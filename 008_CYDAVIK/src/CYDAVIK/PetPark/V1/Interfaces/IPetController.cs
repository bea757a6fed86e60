/*
 * Drives the pet character: Load binds an IPetInfo, Play methods start state and action
 * animations, and Clicked reports taps. Playtime, eating and drinking take both a completion
 * handler and an animation event handler. Celebrate and petting take only a completion handler,
 * and the remaining Play calls take none. HitTest has overloads for a single point and for two
 * points.
 */
namespace CYDAVIK.PetPark.V1.Interfaces
{
    using CYDAVIK.AnimationLayer.V1.Interfaces;
    using CYDAVIK.UIServices.V1.Interfaces;
    using UnityEngine;

    public interface IPetController : IViewController, IPetParkUIController
    {
        event PetControllerEventHandler Clicked;

        void Load(IPetInfo petInfo);
        void PlayIdle();
        void DoneWashing();
        void PlayCelebrate(AnimationCompleteHandler callback);
        void PlayHungry();
        void PlayThirsty();
        void PlayPlaytime(AnimationCompleteHandler callback, AnimationEventHandler evCallback);
        void PlayEating(AnimationCompleteHandler callback, AnimationEventHandler evCallback);
        void PlayDrinking(AnimationCompleteHandler callback, AnimationEventHandler evCallback);
        void PlayDirty();
        void PlayPetting(AnimationCompleteHandler callback);
        void UpdateExpresion();
        bool HitTest(Vector3 point);
        bool HitTest(Vector3 pointA, Vector3 pointB);
        void Reset();
    }
}
