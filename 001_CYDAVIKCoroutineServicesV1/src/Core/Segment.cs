/*
 * Names the timing phases that ICoroutineService.RunCoroutine overloads accept for choosing when a
 * coroutine runs.
 */
using System.Diagnostics;

using UnityEngine;

using CYDAVIK.CoroutineServices.V1.External;
using CYDAVIK.CoroutineServices.V1.Interfaces;

using Debug = UnityEngine.Debug;

namespace CYDAVIK.CoroutineServices.V1.Core {
    public enum Segment {
        Update,
        FixedUpdate,
        LateUpdate,
        SlowUpdate,
        RealtimeUpdate,
    }
}
