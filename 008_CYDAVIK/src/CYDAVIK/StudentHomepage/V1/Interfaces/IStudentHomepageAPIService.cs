/*
 * Homepage web calls. GetNewLessonCount requires fail and timeout callbacks, GetSHPSounds makes
 * them optional, and both report through a success callback.
 */
using CYDAVIK.WebServices.V1;
using System;

namespace CYDAVIK.StudentHomepage.V1.Interfaces
{
    public interface IStudentHomepageAPIService
    {
        void GetNewLessonCount(string studentId, Action<IStudentHomepagePayload> successCallback, Action failCallback, Action timeoutCallback);
        void CleanUp();
        void GetSHPSounds(string key, Action<GetAssetsPayload> getSoundCallback, Action failCallback = null, Action timeoutCallback = null);
    }
}
