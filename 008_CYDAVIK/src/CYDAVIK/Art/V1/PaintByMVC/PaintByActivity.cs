/*
 * Flattens a paint-by start payload into plain fields: the activity name, one bundle URL, the
 * levels as object-valued entries, their count and a fixed bundle file name.
 */
using System.Collections.Generic;
using System.Linq;
using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.Core.V1.Bundles;
using UnityEngine;

namespace CYDAVIK.Art.V1.PaintByMVC
{
	public class PaintByActivity
	{
        public string m_paintByActivityName;
		public string m_bundleUrl;
		public string m_fakeBundlePackageName;
		public int m_numberOfLevels;
		public Dictionary<string, object> m_levels;
		//Root system for the activity
		public BundledSystemContainer m_bundleSystemContainer;

		public PaintByActivity(StartPaintByActivityPayload<PaintByLevel> paintByPayload)
		{
            m_paintByActivityName = paintByPayload.m_engineInfo.m_activityInfo.m_name;
            // Takes the first value of the bundle-paths dictionary; an empty dictionary makes
            // ElementAt throw.
            m_bundleUrl = paintByPayload.m_engineInfo.m_unityBundleInfo.m_bundlePaths.Values.ToList().ElementAt(0);
            m_levels = paintByPayload.m_engineInfo.m_contentInfo.m_levelInfo.ToDictionary(k => k.Key, k => (object)k.Value);
			m_numberOfLevels = m_levels.Keys.Count();
			m_fakeBundlePackageName = "bundle.unity3d";
		}
	}
}
