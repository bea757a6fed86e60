/*
 * Sealed handle type implementing ICoroutineHandle; its own body declares no fields or methods.
 */
using UnityEngine;

using CYDAVIK.CoroutineServices.V1.Core;
using CYDAVIK.CoroutineServices.V1.Interfaces;
using Segment = CYDAVIK.CoroutineServices.V1.Core.Segment;

namespace CYDAVIK.CoroutineServices.V1.External {
    public sealed class CoroutineHandle : ICoroutineHandle {
    }
}
