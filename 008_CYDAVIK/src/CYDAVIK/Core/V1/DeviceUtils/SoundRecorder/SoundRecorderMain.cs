/*
 * Lazily created singleton that connects the sound recorder to the MonoMVC framework on a given
 * GameObject. Init runs three checks in a fixed order. The controller check records whether a
 * framework controller already existed, and the model check reads that flag, so CheckController
 * must run before CheckModel. SceneController, MonoMVCSoundRecorderController and View components
 * are added only when they are missing.
 */
using UnityEngine;

using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.DeviceUtils.SoundRecorder
{
    public class SoundRecorderMain
    {
        static SoundRecorderMain m_instance;

        /// <summary>
        /// Set only by CheckController. False means this class added the SceneController itself and
        /// so must also supply the model.
        /// </summary>
        private bool existsMonoMVC;

        private SoundRecorderMain()
        {
        }

        public static SoundRecorderMain instance
        {
            get
            {
                if(m_instance == null)
                {
                    m_instance = new SoundRecorderMain();
                }

                return m_instance;
            }
        }

        public void Init(GameObject gameObject)
        {
            CheckController(gameObject);
            CheckView(gameObject);
            CheckModel();
        }

        private void CheckController(GameObject gameObject)
        {
            if(Facade.instance.currentController == null)
            {
                existsMonoMVC = false;
                gameObject.AddComponent<SceneController>();
            }
            else
            {
                existsMonoMVC = true;
            }

            // Create adds the component to gameObject. Its Awake then fills the static instance
            // that this check reads.
            if(MonoMVCSoundRecorderController.instance == null)
                MonoMVCSoundRecorderController.Create(gameObject);
        }

        private void CheckModel()
        {
            if(!existsMonoMVC)
            {
                Facade.instance.SetNewModel(SoundRecorderModel.Test_Create());
            }
        }

        private void CheckView(GameObject gameObject)
        {
            if(View.instance == null)
            {
                GameObject soundGameObject = gameObject;

                if(soundGameObject == null)
                {
                    soundGameObject = new GameObject("AudioView");
                }

                soundGameObject.AddComponent<View>();
            }
        }
    }
}
