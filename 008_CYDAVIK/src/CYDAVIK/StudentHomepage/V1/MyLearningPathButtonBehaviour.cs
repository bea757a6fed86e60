/*
 * Initializes as a standard homepage button, then caches the first GAFMovieClip on this object or
 * its children for derived classes.
 */
using UnityEngine;
using GAF.Core;

namespace CYDAVIK.StudentHomepage.V1
{
    public class MyLearningPathButtonBehaviour : StudentHomepageButtonBehaviour
    {
        protected GAFMovieClip m_gafAnimation;

        public override void Init(CYDAVIK.Core.V1.Utils.MarketLocation location)
        {
            base.Init(location);
            m_gafAnimation = GetComponentInChildren<GAFMovieClip>();
        }
    }
}
