/*
 * Builds a flat summary of a dots activity from a start payload, all inside the constructor. It
 * copies the name, default tool and fill mode, takes one bundle path, and copies the level info
 * into an object-valued dictionary whose key count becomes the level count. The background path is
 * reduced to a bare file name.
 */
using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.Core.V1.Bundles;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace CYDAVIK.Art.V1.Dots
{
    public class DotsActivity
    {
        public string m_dotsActivityName;
        public string m_defaultTool;
        public string m_defaultFillMode;
        public string m_backgroundImagePath;

        public string m_bundleUrl;

        public string m_fakeBundlePackageName;
        public int m_numberOfLevels;
        public Dictionary<string, object> m_levels;

        public BundledSystemContainer m_bundleSystemContainer;

        public DotsActivity(StartDotsActivityPayload<DotsLevel> dotsPayload)
        {
            m_dotsActivityName = dotsPayload.m_engineInfo.m_activityInfo.m_name;
            m_defaultTool = dotsPayload.m_engineInfo.m_contentInfo.m_defaultTool;
            m_defaultFillMode = dotsPayload.m_engineInfo.m_contentInfo.m_defaultFillMode;
            // Takes the first value in the collection's enumeration order; if the collection is
            // empty, ElementAt throws.
            m_bundleUrl = dotsPayload.m_engineInfo.m_unityBundleInfo.m_bundlePaths.Values.ToList().ElementAt(0);

            m_levels = dotsPayload.m_engineInfo.m_contentInfo.m_levelInfo.ToDictionary(k => k.Key, k => (object)k.Value);
            m_numberOfLevels = m_levels.Keys.Count();

            // Drops both directory and extension, so "img/bg.png" becomes "bg".
            m_backgroundImagePath = Path.GetFileNameWithoutExtension(dotsPayload.m_engineInfo.m_contentInfo.m_backgroundImagePath);
            m_fakeBundlePackageName = "bundle.unity3d";
        }
    }
}
