/*
 * Empty model subclass that SoundRecorderMain installs into the framework facade only when no
 * framework controller existed before.
 */
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.DeviceUtils.SoundRecorder
{
    public class SoundRecorderModel : Model
    {
        public SoundRecorderModel()
        {
        }

		public static SoundRecorderModel Test_Create()
        {
            SoundRecorderModel model = new SoundRecorderModel();

            return model;
        }
    }
}
