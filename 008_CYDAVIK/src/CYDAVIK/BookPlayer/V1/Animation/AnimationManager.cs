// @class AnimationManager

using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.BookPlayer.V1.JSON;
using CYDAVIK.BookPlayer.V1.Book;
using CYDAVIK.GraphicPlayer.V1.Runtime;
using CYDAVIK.BookPlayer.V1.AssetBundle;
using CYDAVIK.BookPlayerUI.V1.UI;

namespace CYDAVIK.BookPlayer.V1.Animation
{
    // @class AnimationManager
    public class AnimationManager : MonoBehaviour
    {
        #region Private Fields
        public const string							PREFAB_NAME = "animationManager_prefab_bookplayer";
        const string											CONTAINER_NAME = "BookContainer";
        const string											INSTANCE_NAME = "AnimationManager";
        /// <summary>
        /// Parsed pages; the array index is also the page index that is stored on each animation.
        /// </summary>
        JsonPage[] 											m_pageArray;
        PageFlipAnimator 									m_pageFlipAnimator;
        List<BookAnimation> 								m_animationList;

        /// <summary>
        /// Animations on the two pages that are currently open, rebuilt whenever the flip changes.
        /// </summary>
        List<BookAnimation>									m_currentPageAnimationList;

        /// <summary>
        /// Starts at -1 in Initialize, so the first UpdateTime after a flip to any non-negative
        /// value rebuilds the current page list.
        /// </summary>
        int 												m_currentFlip;
        #endregion

        #region Public Properties
        public List<BookAnimation> AnimationList
        {
            get { return m_animationList; }
        }
        #endregion

        #region Public Static Methods
        // @method Create
        public static AnimationManager Create()
        {
            GameObject go = GameObject.Instantiate(UIMainManager.m_uiPrefabs.m_uiAnimationManager) as GameObject;
            // An object named BookContainer must exist in the scene; otherwise Find returns null
            // and the transform access throws.
            go.transform.SetParent(GameObject.Find(CONTAINER_NAME).transform, false);
            go.name = INSTANCE_NAME;
            return go.GetComponent<AnimationManager>();
        }
        #endregion

        #region Public Methods
        // @method Initialize
        public void Initialize(string p_bookId, JsonPage[] p_pageArray, PageFlipAnimator p_pageFlipAnimator)
        {
            m_pageArray = p_pageArray;
            m_pageFlipAnimator = p_pageFlipAnimator;
            m_currentFlip = -1;
            m_animationList = new List<BookAnimation>();
            m_currentPageAnimationList = new List<BookAnimation>();

            // Initialize Graphic Manager
            GraphicManager.Initialize(LayerMask.NameToLayer("GraphicPlayer"));

            // Parse all animations and put them in a list
            for (int i = 0; i < m_pageArray.Length; i++)
            {
                // Every animation of every page is built up front, and nothing is created lazily
                // later.
                for (int j = 0; j < m_pageArray[i].Animations.Length; j++)
                {
                    GameObject container = null;
                    // Odd page indices go in the left container and even ones in the right,
                    // matching the pairing used in UpdateTime.
                    if (i % 2 == 1)
                    {
                        container = p_pageFlipAnimator.m_pageAnimationContainerLeft;
                    }
                    else
                    {
                        container = p_pageFlipAnimator.m_pageAnimationContainerRight;
                    }

                    BookAnimation bAnim = BookAnimation.Create(container, p_bookId, m_pageArray[i].Animations[j]);
                    bAnim.PageIndex = i;
                    bAnim.AnimationManager = this;
                    m_animationList.Add(bAnim);
                }
            }
        }

        // @method UpdateTime
        public void UpdateTime(float time, bool paused = false)
        {
            // Nothing is updated while a flip is in progress, and m_currentFlip keeps its old
            // value, so the change is picked up once the flip ends.
            if (m_pageFlipAnimator.m_isFlipping) return;

            // If a page has flipped, figure out which animations to play
            if (m_pageFlipAnimator.CurrentFlip != m_currentFlip)
            {
                // The previous pages' default animations are rewound before the list is replaced;
                // on this call none of the new pages are played, and the timeline is applied from
                // the next call.
                StopAllDefaultAnimations();
                m_currentPageAnimationList.Clear();
                // Flip n shows pages 2n-1 (left) and 2n (right); for example, flip 0 gives -1 and
                // 0, so only page 0 is shown, on the right.
                List<BookAnimation> L = GetAnimationsByPageIndex(m_pageFlipAnimator.CurrentFlip * 2 - 1);
                List<BookAnimation> R = GetAnimationsByPageIndex(m_pageFlipAnimator.CurrentFlip * 2);
                L.AddRange(R);
                foreach (BookAnimation anim in L)
                {
                    m_currentPageAnimationList.Add(anim);
                }
            }

            // Play and stop animations accordingly to the timeline
            else
            {
                foreach (BookAnimation anim in m_currentPageAnimationList)
                {
                    // Timeline animations start once time passes playpos. When the book is paused,
                    // the animation is stopped again right after Play.
                    if (!anim.JsonAnimation.playOnClick && !anim.JsonAnimation.playOnHover && time > anim.JsonAnimation.playpos && !anim.GraphicAnim.IsPlaying())
                    {
                        anim.GraphicAnim.Play();
                        if (paused)
                        {
                            anim.GraphicAnim.Stop();
                        }
                    }

                    // This check runs for every animation on the page, including click and hover
                    // ones, once time passes the end of the timeline window.
                    if (anim.GraphicAnim.IsPlaying() && time > anim.JsonAnimation.playpos + anim.JsonAnimation.duration)
                    {
                        anim.GraphicAnim.Stop();
                    }

                    if (!anim.JsonAnimation.playOnClick && !anim.JsonAnimation.playOnHover)
                    {
                        if (time < anim.JsonAnimation.playpos)
                        {
                            // Before its window a timeline animation is held at frame 0, and after
                            // the window it is held at its end frame.
                            anim.GraphicAnim.GoToAndStop(0);
                        }
                        else if (time > anim.JsonAnimation.playpos + anim.JsonAnimation.duration)
                        {
                            // Example: duration 2 s at 24 fps gives frame 49.
                            int animFrame = Mathf.RoundToInt(anim.JsonAnimation.duration * anim.GraphicAnim.GetFrameRate()) + 1;
                            anim.GraphicAnim.GoToAndStop(animFrame);
                        }
                    }
                }
            }

            // Update Page Index property
            m_currentFlip = m_pageFlipAnimator.CurrentFlip;
        }

		/// <summary>
		/// Checks all animations in the book, not only the pages that are open.
		/// </summary>
		public bool IsAnimationPlaying(){
			foreach(BookAnimation anim in m_animationList){
				if(anim.GraphicAnim.IsPlaying()){
					return true;
				}
			}
			return false;
		}

        // @method PauseAllAnimations
        public void PauseAllAnimations()
        {
            foreach (BookAnimation anim in m_currentPageAnimationList)
            {
                anim.GraphicAnim.Stop();
            }
        }
        // @method PauseAllDefaultAnimations
        public void PauseAllDefaultAnimations()
        {
            foreach (BookAnimation anim in m_currentPageAnimationList)
            {
                if (!anim.JsonAnimation.playOnClick && !anim.JsonAnimation.playOnHover)
                {
                    anim.GraphicAnim.Stop();
                }
            }
        }
        public void PauseAllNonDefaultAnimations()
        {
            foreach (BookAnimation anim in m_currentPageAnimationList)
            {
                if (anim.JsonAnimation.playOnClick || anim.JsonAnimation.playOnHover)
                {
                    anim.GraphicAnim.Stop();
                }
            }
        }
        // @method StopAllDefaultAnimations
        public void StopAllDefaultAnimations()
        {
            foreach (BookAnimation anim in m_currentPageAnimationList)
            {
                if (!anim.JsonAnimation.playOnClick && !anim.JsonAnimation.playOnHover)
                {
                    anim.GraphicAnim.GoToAndStop(0);
                }
            }
        }
        public void StopAllNonDefaultAnimations()
        {
            foreach (BookAnimation anim in m_currentPageAnimationList)
            {
                if (anim.JsonAnimation.playOnClick || anim.JsonAnimation.playOnHover)
                {
                    anim.GraphicAnim.GoToAndStop(0);
                }
            }
        }
        // @method PauseAllNonDefaultAnimationsExcept
        public void PauseAllNonDefaultAnimationsExcept(BookAnimation animNoPause)
        {
            // Unlike the methods above, the Except variants go through every page's animations,
            // not just the open pages.
            foreach (BookAnimation anim in m_animationList)
            {
                if (anim != animNoPause)
                {
                    if (anim.JsonAnimation.playOnHover || anim.JsonAnimation.playOnClick)
                    {
                        anim.GraphicAnim.Stop();
                    }
                }
            }
        }
        // @method StopAllNonDefaultAnimationsExcept
        public void StopAllNonDefaultAnimationsExcept(BookAnimation animNoPause)
        {
            foreach (BookAnimation anim in m_animationList)
            {
                if (anim != animNoPause)
                {
                    if (anim.JsonAnimation.playOnHover || anim.JsonAnimation.playOnClick)
                    {
                        anim.GraphicAnim.GoToAndStop(0);
                    }
                }
            }
        }
        // @method ResumeAllAnimations
        public void ResumeAllAnimations()
        {
            foreach (BookAnimation anim in m_currentPageAnimationList)
            {
                if (anim.GraphicAnim.IsPlaying())
                {
                    anim.GraphicAnim.Play();
                }
            }
        }

        // @method AdjustAnimationsFrame
        public void AdjustAnimationsFrame(float time)
        {
			foreach (BookAnimation anim in m_currentPageAnimationList)
			{
				// Inside the window, the frame is found from the elapsed time wrapped by the clip
				// length. Example: playpos 1, time 3.5, total time 1 s, 24 frames gives 2.5, whose
				// fraction 0.5 maps to frame 12.
				if (time > anim.JsonAnimation.playpos && time < anim.JsonAnimation.playpos + anim.JsonAnimation.duration && !anim.JsonAnimation.playOnClick && !anim.JsonAnimation.playOnHover)
				{
					float totalTime = anim.GraphicAnim.GetTotalTime();
					float playpos = (time - anim.JsonAnimation.playpos) / totalTime;
					playpos = playpos - (int)playpos;
					int animFrame = (int)(playpos * anim.GraphicAnim.GetTotalFrames());
					anim.GraphicAnim.GoToAndStop(animFrame);
				}

				// if after
				if (time > anim.JsonAnimation.playpos + anim.JsonAnimation.duration && !anim.JsonAnimation.playOnClick && !anim.JsonAnimation.playOnHover)
				{
					// Same end frame as UpdateTime uses, so seeking past the window matches normal
					// playback.
					int animFrame = (Mathf.RoundToInt(anim.JsonAnimation.duration * anim.GraphicAnim.GetFrameRate())) + 1;
					anim.GraphicAnim.GoToAndStop(animFrame);
				}                          
			}
        }
        // @method GetAnimationsByPageIndex
        public List<BookAnimation> GetAnimationsByPageIndex(int p_pageIndex)
        {
            // FindAll returns a new list, possibly empty, so callers may change it without
            // touching m_animationList.
            return m_animationList.FindAll(elem =>
            {
                return elem.PageIndex == p_pageIndex;
            });
        }
        #endregion
    }
}
