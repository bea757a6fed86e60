/*
 * Facts popup view with a title, fact title and text, an image, play and pause callbacks, a star
 * callback taking an int, and a hide callback. It is shown at a target RectTransform and sets
 * per-fact star state by index.
 */
using System;
using UnityEngine;

using Image = UnityEngine.UI.Image;
using Text = UnityEngine.UI.Text;

namespace CYDAVIK.LearningPath.V2
{
    public interface IHotspotFactsPopupView : ILearningPathView
    {
        string Title { get; set; }
        string FactTitle { get; set; }
        string FactText { get; set; }
        /// <summary>
        /// Write-only: callers push audio progress, and nothing reads it back through this
        /// interface.
        /// </summary>
        float AudioPlaybackProgress { set; }

        Action<int> StarClickedCallback { get; set; }
        Action PlayButtonClickedCallback { get; set; }
        Action PauseButtonClickedCallback { get; set; }
        Action OnHidePopupCallback { get; set; }

        void Show(RectTransform target);
        void Hide();
        void SetImage(Sprite image);
        /// <summary>
        /// Sets the star for one fact index from whether it is visible and whether that fact has
        /// played.
        /// </summary>
        void InitializeFactStarState(int factIndex, bool isStarVisible, bool hasPlayed);
    }
}
