/*
 * Supplies the native learning-path rotation whenever user data contains its key, copying the
 * stored tag and tag value. Unlike the webview learning-path module, it ignores the path
 * restriction and sends no home page command.
 */
using CYDAVIK.DalneTia.Models.UserDataPayload;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Core.Rotations.V1.Payloads;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Core.Rotations.V1.Modules
{
    public class NativeLearningPathRotationModule : RotationModuleBehavior
    {
        const string LEARNING_PATH_ROTATION_KEY = "comLearningPath20171024";

        public override RotationKeyData GetRotationKey()
        {
            Dictionary<string, Rotation> rotations = UserDataManager.instance.GetRotations();
            // A missing key returns null, so this module then contributes no rotation.
            if (!rotations.ContainsKey(LEARNING_PATH_ROTATION_KEY))
            {
                return null;
            }

            Rotation lpRotation = rotations[LEARNING_PATH_ROTATION_KEY];
            
            RotationKeyData keyData = new RotationKeyData
            {
                m_key = LEARNING_PATH_ROTATION_KEY,
                m_tag = lpRotation.m_tag,
                m_tagValue = lpRotation.m_tag_value
            };

            // With tag "lp" and value 2, this logs "lp_2".
            Debug.LogFormat("<color=lime>ROTATION: </color> Applying rotation {0}_{1} to user", keyData.m_tag, keyData.m_tagValue);
            return keyData;
        }
    }
}
