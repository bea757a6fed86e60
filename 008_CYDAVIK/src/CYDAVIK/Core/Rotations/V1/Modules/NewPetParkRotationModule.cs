/*
 * Supplies the rotation stored under its fixed key when user data contains that key, copying the
 * stored tag and tag value into the returned key data. It also logs the tag and value it applies.
 */
using CYDAVIK.DalneTia.Models.UserDataPayload;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Core.Rotations.V1.Payloads;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Core.Rotations.V1.Modules
{
    public class NewPetParkRotationModule : RotationModuleBehavior
    {
        const string ROTATION_KEY = "newOfflineContent20180122";

        public override RotationKeyData GetRotationKey()
        {
            Dictionary<string, Rotation> rotations = UserDataManager.instance.GetRotations();
            // A missing key returns null, so this module then contributes no rotation.
            if (!rotations.ContainsKey(ROTATION_KEY))
            {
                return null;
            }

            Rotation lpRotation = rotations[ROTATION_KEY];
            
            RotationKeyData keyData = new RotationKeyData
            {
                m_key = ROTATION_KEY,
                m_tag = lpRotation.m_tag,
                m_tagValue = lpRotation.m_tag_value
            };
            
            // With tag "park" and value 1, this logs "park_1".
            Debug.LogFormat("<color=lime>ROTATION: </color> Applying rotation {0}_{1} to user", keyData.m_tag, keyData.m_tagValue);

            return keyData;
        }
    }
}
