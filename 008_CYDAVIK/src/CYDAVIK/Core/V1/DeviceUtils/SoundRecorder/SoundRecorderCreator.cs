/*
 * Renames the host GameObject and passes it to the sound recorder setup, which attaches the
 * framework pieces to it.
 */
using UnityEngine;

namespace CYDAVIK.Core.V1.DeviceUtils.SoundRecorder
{
    public class SoundRecorderCreator : MonoBehaviour
    {
        const string RECORDER_CONTROLLER_NAME = "SoundRecorderController";

        public SoundRecorderCreator()
        {
        }

        void Start()
        {
            this.gameObject.name = RECORDER_CONTROLLER_NAME;
            // Runs after the rename, so components added during Init sit on the renamed object.
            SoundRecorderMain.instance.Init(this.gameObject);
        }
    }
}
