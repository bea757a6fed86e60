using System.IO;
using System.Linq;
using CYDAVIK.DalneTia.Activities.V1;

namespace CYDAVIK.Puzzles.V1.Jigsaw
{
    /// <summary>
    /// A jigsaw as the start-activity answer describes it: its levels and picture. A picture from
    /// a content bundle is named by its file name (cid = the bundle); a child's saved picture
    /// keeps its full path, to be downloaded.
    /// </summary>
    public class JigsawActivity : Activity
    {
        public JigsawActivity(StartPuzzleActivityPayload<JigsawLevel> puzzlePayload, string bundleId, bool fromBundle)
        {
            var engineInfo = puzzlePayload.m_engineInfo;
            cid = bundleId;
            m_puzzleName = engineInfo.m_activityInfo != null ? engineInfo.m_activityInfo.m_name : string.Empty;
            string imagePath = engineInfo.m_contentInfo.m_backgroundImagePath;
            m_backgroundImagePath = fromBundle ? Path.GetFileNameWithoutExtension(imagePath) : imagePath;
            if (fromBundle && engineInfo.m_unityBundleInfo != null && engineInfo.m_unityBundleInfo.m_bundlePaths != null && engineInfo.m_unityBundleInfo.m_bundlePaths.Count > 0)
            {
                m_bundleUrl = engineInfo.m_unityBundleInfo.m_bundlePaths.Values.ElementAt(0);
            }
            m_levels = engineInfo.m_contentInfo.m_levelInfo.ToDictionary(k => k.Key, k => k.Value as Level);
            m_numberOfLevels = engineInfo.m_contentInfo.m_levelInfo.Count;
        }

        /// <summary>
        /// The content bundle holding the picture; empty for a saved picture.
        /// </summary>
        public string cid { get; private set; }

        public int numberOfLevels
        {
            get { return m_numberOfLevels; }
        }
    }
}
