/*
 * Abstract base for a puzzle activity: it holds its levels in a dictionary keyed by the level
 * number written as a string, and looks them up by integer key, so key 3 is looked up as "3".
 */
using CYDAVIK.DalneTia.Activities.V1;
using System.Collections.Generic;

namespace CYDAVIK.Puzzles.V1
{
    public abstract class Activity
    {
        protected Dictionary<string, Level> m_levels;
        protected int m_numberOfLevels;

        public string m_puzzleName;
        public string m_backgroundImagePath;
        public string m_bundleUrl;

        protected Activity()
        {
        }

        /// <summary>
        /// Returns null both when the key is absent and when the stored level is not a T.
        /// </summary>
        public T GetLevel<T>(int key) where T : Level
        {
            var str_key = key.ToString();
            Level level = null;
            m_levels.TryGetValue(str_key, out level);
            return level as T;
        }

        public Level GetLevel(int key)
        {
            var str_key = key.ToString();
            Level level = null;
            m_levels.TryGetValue(str_key, out level);
            return level;
        }
    }
}
