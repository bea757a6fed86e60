/*
 * Fetches the lessons payload and reports through exactly one of three callbacks: success, failure
 * with an error string, or timeout.
 */
using System;

namespace CYDAVIK.MyLessons.V1.Interfaces
{
    public interface IMyLessonsAPIServices
    {
        void GetMyLessons(Action<IMyLessonsPayload> successCallback, Action<string> failCallback, Action timeoutCallback);
    }
}
