/*
 * While the user is restricted to the learning path, this module points the webview home page at
 * the path link, supplies the learning-path rotation key and clears the action stack when that
 * link is entered. Start registers the module through the base class, listens for SceneVerifiedSC
 * and adds ClearStack as a SceneChecker rule for the link. When a navigation to the link passes
 * the check, ClearStack runs during the check and HandleSC runs on the verification that follows,
 * so ClearActionStackSC can be sent twice.
 */
using CYDAVIK.DalneTia.Models;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Core.Rotations.V1.Payloads;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Scenes;
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.DalneTia.Models.UserDataPayload;

namespace CYDAVIK.Core.Rotations.V1.Modules
{
    public class LearningPathRotationModule : RotationModuleBehavior
    {
        const string LEARNING_PATH_ROTATION_KEY = "cnLearningPath20170912";
        private const string LEARNING_PATH_LINK = "/html5/abc/path_section";
        
        public override void Start()
        {
            base.Start();
            Transmitter.instance.AddListener<SceneVerifiedSC>(HandleSC);
            SceneChecker.AddChecker(LEARNING_PATH_LINK, ClearStack);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            Transmitter.instance.RemoveListener<SceneVerifiedSC>(HandleSC);
        }

        public override RotationKeyData GetRotationKey() {
            Dictionary<string, Rotation> rotations = UserDataManager.instance.GetRotations();
            bool restrictedToPath = UserDataManager.instance.IsRestrictedToLearningPath();

            // if restricted to path, set homepage link
            if (restrictedToPath == false) {
                // An unrestricted user gets an empty home page link and no key, whether or not the
                // rotation exists in user data.
                Transmitter.instance.Send(new WebviewHomePageSC(string.Empty));
                return null;
            }

            // A restricted user without the rotation gets null, and no home page command is sent,
            // so the previous home page stays.
            if (!rotations.ContainsKey(LEARNING_PATH_ROTATION_KEY)) {
                return null;
            }

            Transmitter.instance.Send(new WebviewHomePageSC(LEARNING_PATH_LINK));

            Rotation gatekeeperRotation = rotations[LEARNING_PATH_ROTATION_KEY];
            RotationKeyData keyData = new RotationKeyData {
                m_key = LEARNING_PATH_ROTATION_KEY,
                m_tag = gatekeeperRotation.m_tag,
                m_tagValue = gatekeeperRotation.m_tag_value
            };
            return keyData;
        }

        public void HandleSC(SceneVerifiedSC command) {
            bool restrictedToPath = UserDataManager.instance.IsRestrictedToLearningPath();

            // The scene name must equal the link exactly; a mapped or suffixed name does not clear
            // the stack.
            if (restrictedToPath && command.command.m_scene.Equals(LEARNING_PATH_LINK)) {
                Transmitter.instance.Send(new ClearActionStackSC());
            }
        }

        /// <summary>
        /// This is registered as a SceneChecker rule and always returns true, so it never blocks
        /// entry; its only effect is the clear command.
        /// </summary>
        public bool ClearStack() {
            bool restrictedToPath = UserDataManager.instance.IsRestrictedToLearningPath();
            if (restrictedToPath) {
                Transmitter.instance.Send(new ClearActionStackSC());
            }
            return true;
        }
    }
}
