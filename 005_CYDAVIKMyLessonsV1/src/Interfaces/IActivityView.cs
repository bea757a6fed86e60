/*
 * View contract for one activity row: title and thumbnail, a completion-count object with its
 * text, a button that opens the activity, and separate normal and completed backgrounds.
 */
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.UIServices.V1.Interfaces;

namespace CYDAVIK.MyLessons.V1.Interfaces
{
    public interface IActivityView : IView
    {
        IText Title { get; set; }
        RawImage Thumbnail { get; set; }
        GameObject CompleteCount { get; set; }
        IText CompleteCountText { get; set; }
        Button GoToActivityButton { get; set; }
        GameObject Background { get; set; }
        GameObject CompletedBackground { get; set; }
    }
}
