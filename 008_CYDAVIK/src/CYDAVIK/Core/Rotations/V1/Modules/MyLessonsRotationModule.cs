/*
 * When the user is a gs-lessons user, this module sets the webview home page to the activities
 * path, supplies a fixed rotation key and remaps both home page names to the native enterprise
 * scene. For any other user, GetRotationKey and GetLocalRemapping return null, so the module adds
 * nothing.
 */
using CYDAVIK.DalneTia.Models;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Core.Rotations.V1.Payloads;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Scenes;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Core.Rotations.V1.Modules
{
    public class MyLessonsRotationModule : RotationModuleBehavior
    {
        const string HOMEPAGE_LINK1 = "MyLessons";
        const string HOMEPAGE_LINK2 = "/html5/abc/myactivities";
        const string NATIVE_HOMEPAGE = "MyLessonsEnterprise";
        const string EMS_ROTATION_KEY = "emsmylessonsremapping";
        
        public override void Start()
        {
            base.Start();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
        }

        /// <summary>
        /// Always returns true, so it never refuses entry if used as a check rule; the clear
        /// command is sent only for gs-lessons users.
        /// </summary>
        public bool ClearStack()
        {
            bool gsLessons = UserDataManager.instance.IsGsLessons();
            if (gsLessons)
            {
                Transmitter.instance.Send(new ClearActionStackSC());
            }
            return true;
        }
        
        public override RotationKeyData GetRotationKey()
        {
            bool gsLessons = UserDataManager.instance.IsGsLessons();

            if (!gsLessons)
            {
                return null;
            }
            
            Transmitter.instance.Send(new WebviewHomePageSC(HOMEPAGE_LINK2));
            
            // Key and tag share one constant, and the tag value is fixed at 0, so GetAPIKey yields
            // "ROTATION_emsmylessonsremapping_0".
            RotationKeyData keyData = new RotationKeyData
            {
                m_key = EMS_ROTATION_KEY,
                m_tag = EMS_ROTATION_KEY,
                m_tagValue = 0
            };

            return keyData;
        }
        
        public override Dictionary<string, string> GetLocalRemapping()
        {
            bool gsLessons = UserDataManager.instance.IsGsLessons();
            if (!gsLessons)
            {
                return null;
            }

            // A new map is built on each call, sending both "MyLessons" and
            // "/html5/abc/myactivities" to "MyLessonsEnterprise".
            Dictionary<string, string> sceneMap = new Dictionary<string, string> {
                    {HOMEPAGE_LINK1, NATIVE_HOMEPAGE},
                    {HOMEPAGE_LINK2, NATIVE_HOMEPAGE}
                };
            
            return sceneMap;
        }
    }
}
