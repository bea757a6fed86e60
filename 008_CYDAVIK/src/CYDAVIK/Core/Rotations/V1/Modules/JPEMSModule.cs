using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Core.Rotations.V1.Interfaces;
using CYDAVIK.Core.Rotations.V1.Payloads;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Scenes;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Core.Rotations.V1.Modules
{
    /// <summary>
    /// Applies rotation rules only while UserDataManager reports IsGsHome as true. It supplies a
    /// rotation key and a local remapping for the homepage and sitemap scenes.
    /// </summary>
    public class JPEMSModule : RotationModuleBehavior
    {
        private const string HOMEPAGE_LINK1 = "/html5#abc/student_home";
        private const string HOMEPAGE_LINK2 = "/html5/abc/student_home";
        private const string NATIVE_HOMEPAGE = "StudentHomepageEnterprise";
        private const string EMS_ROTATION_KEY = "jpemsremapping";

        public override void Start()
        {
            base.Start();
            Transmitter.instance.AddListener<SceneVerifiedSC>(HandleSC);

            // Both URL forms of the homepage and the native homepage share the same checker.
            // ClearStack always returns true.
            SceneChecker.AddChecker(HOMEPAGE_LINK1, ClearStack);
            SceneChecker.AddChecker(HOMEPAGE_LINK2, ClearStack);
            SceneChecker.AddChecker(NATIVE_HOMEPAGE, ClearStack);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            Transmitter.instance.RemoveListener<SceneVerifiedSC>(HandleSC);
        }

        public void HandleSC(SceneVerifiedSC command)
        {
            // Only a verified homepage clears the stack, as the checkers registered in Start do.
            // ClearActionStackSC is sent only when IsGsHome is true.
            string scene = command.command.m_scene;
            if (scene == HOMEPAGE_LINK1 || scene == HOMEPAGE_LINK2 || scene == NATIVE_HOMEPAGE)
            {
                ClearStack();
            }
        }

        public bool ClearStack()
        {
            bool gsh = UserDataManager.instance.IsGsHome();
            if (gsh)
            {
                Transmitter.instance.Send(new ClearActionStackSC());
            }

            return true;
        }

        public override RotationKeyData GetRotationKey()
        {
            //we only apply the rotations if the user is actually authenticated as a black label account.
            bool gsh = UserDataManager.instance.IsGsHome();
            // Returning null makes RotationHandler skip this module when gathering keys.
            if (!gsh)
            {
                return null;
            }

            RotationKeyData keyData = new RotationKeyData
            {
                m_key = EMS_ROTATION_KEY,
                m_tag = EMS_ROTATION_KEY,
                m_tagValue = 0 //always 0 for EMS implementation
            };

            return keyData;
        }

        public override Dictionary<string, string> GetLocalRemapping()
        {
            //we only apply the rotations if the user is actually authenticated as a black label account.
            bool gsh = UserDataManager.instance.IsGsHome();
            if (!gsh)
            {
                // A null result makes CombineDictionaries log a warning and add nothing.
                return null;
            }

            // Both homepage URL forms and StudentHomepageMain all lead to the native homepage
            // scene.
            Dictionary<string, string> jpemsRemapping = new Dictionary<string, string>()
            {
                { HOMEPAGE_LINK1, NATIVE_HOMEPAGE },
                { HOMEPAGE_LINK2, NATIVE_HOMEPAGE },

                { "StudentHomepageMain", NATIVE_HOMEPAGE },
                { "/html5/abc/sitemap/mainmap", "SiteMap" },
            };

            return jpemsRemapping;
        }
    }
}
