/*
 * Mood meter controller: UpdateValue sets the meter, optionally immediately and with a completion
 * callback, and MoodMeterPressed reports taps. Reset and SetHeartSpawnPosition, which takes a
 * world position, are its other calls.
 */
namespace CYDAVIK.PetPark.V1.Interfaces
{
    using System;
    using CYDAVIK.UIServices.V1.Interfaces;

    public interface IMoodMeterController : IViewController, IPetParkUIController
    {
        event Action MoodMeterPressed;

        void UpdateValue(int newValue, bool immediate = false, Action completeCallback = null);
        void Reset();
        void SetHeartSpawnPosition(UnityEngine.Vector3 worldPosition);
    }
}
