/*
 * Input to IActivityViewFactory.Create: a settable activity model and the read-only GameObject it
 * targets.
 */
using UnityEngine;

namespace CYDAVIK.MyLessons.V1.Interfaces
{
    public interface IActivityViewFactoryRequest
    {
        IActivityModel Model { get; set; }
        GameObject Target { get; }
    }
}
