// Stand-in for the Unity engine: engine types the offline experience code uses that the core stand-in lacks.
using System;

namespace UnityEngine
{
    public partial class MissingReferenceException : SystemException
    {
        public MissingReferenceException() { }
        public MissingReferenceException(string message) : base(message) { }
    }
}
