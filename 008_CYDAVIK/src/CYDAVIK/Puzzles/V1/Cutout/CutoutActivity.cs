/*
 * Builds a cutout puzzle activity from its start payload. It copies the activity name, the
 * background image name without folder or extension, the first listed bundle path, and the levels
 * recast to the base Level type, together with their count.
 */
using System;
using System.Linq;
using CYDAVIK.Core;
using CYDAVIK.UIServices.V1.Core;
using CYDAVIK.DalneTia.Activities.V1;
using System.IO;
using UnityEngine;

namespace CYDAVIK.Puzzles.V1.Cutout
{
    [Serializable]
    public class CutoutActivity : Activity
    {
        public CutoutActivity(StartCutoutActivityPayload<CutoutLevel> puzzlePayload)
        {
			// base values
			m_puzzleName = puzzlePayload.m_engineInfo.m_activityInfo.m_name;
			m_backgroundImagePath = Path.GetFileNameWithoutExtension(puzzlePayload.m_engineInfo.m_contentInfo.m_backgroundImagePath);
			m_bundleUrl = puzzlePayload.m_engineInfo.m_unityBundleInfo.m_bundlePaths.Values.ElementAt(0);
			m_levels = puzzlePayload.m_engineInfo.m_contentInfo.m_levelInfo.ToDictionary(k => k.Key, k => k.Value as Level);
            m_numberOfLevels = puzzlePayload.m_engineInfo.m_contentInfo.m_levelInfo.Count;
        }
    }
}
