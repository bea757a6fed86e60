/*
 * View contract for one lesson card: the lesson title and assigned time, a completion-date object,
 * a new-lesson ribbon and a completed icon, normal and completed backgrounds, and an activity
 * container with its own ScrollRect.
 */
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.UIServices.V1.Interfaces;

namespace CYDAVIK.MyLessons.V1.Interfaces
{
    public interface ILessonGroupView : IView
    {
        IText LessonTitle { get; set; }
        GameObject ActivityContainer { get; set; }
        GameObject NewLessonRibbon { get; set; }
        GameObject CompleteLessonIcon { get; set; }
        GameObject NormalBackground { get; }
        GameObject CompletedBackground { get; }
        IText AssignedTime { get; set; }
        GameObject CompletionDateGameObject { get; set; }
        ScrollRect ScrollRect { get; set; }
    }
}
