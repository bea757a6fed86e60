/*
 * A view exposing its GameObject and Transform, an Init call and a Destroyed event.
 */
using CYDAVIK.UIServices.V1.Events;
using UnityEngine;

namespace CYDAVIK.UIServices.V1.Interfaces
{
    public interface IView
    {
        event ViewDestroyedHandler Destroyed;
        
        GameObject GameObject { get; }
        Transform Transform { get; }
        void Init();
    }
}
