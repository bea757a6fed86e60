/*
 * View contract for the lessons list: the scroll rect and its content container, and the title
 * background and filter strip that LessonsListViewController repositions as the list scrolls. It
 * also covers the two filter toggles and their labels.
 */
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.UIServices.V1.Interfaces;

namespace CYDAVIK.MyLessons.V1.Interfaces
{
    public interface ILessonsListView : IView
    {
        GameObject LessonsContainer { get; set; }
        ScrollRect LessonsScrollRect { get; set; }
        RectTransform TitleBackground { get; set; }
        RectTransform FilterButton { get; set; }
        Toggle MyLessons { get; set; }
        IText MyLessonsText { get; set; }
        Toggle CompletedLessons { get; set; }
        IText CompletedLessonsText { get; set; }
    }
}
