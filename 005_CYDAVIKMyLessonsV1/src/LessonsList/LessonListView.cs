/*
 * Lessons list view whose properties each carry a ChildReference attribute naming a child path:
 * the scroll view and its content, the title background, the filter strip, and the two toggles
 * with their labels.
 */
using CYDAVIK.UIServices.V1.Core;
using CYDAVIK.MyLessons.V1.Interfaces;
using UnityEngine;
using UnityEngine.UI;

using CYDAVIK.UIServices.V1.Interfaces;

namespace CYDAVIK.MyLessons.V1.LessonsList
{
	public class LessonListView : View, ILessonsListView
	{

		/// <summary>
		/// LessonListViewController reads this content's anchoredPosition.y on every scroll and
		/// uses it to place the title background and filter strip.
		/// </summary>
		[ChildReference("Scroll View/Viewport/LessonsContent")]
		public GameObject LessonsContainer {get;set;}

		[ChildReference("Scroll View")]
		public ScrollRect LessonsScrollRect {get;set;}

		/// <summary>
		/// Moved vertically by the list controller whenever the list scrolls, so it follows the
		/// content.
		/// </summary>
		[ChildReference("TitleBackground")]
		public RectTransform TitleBackground{get;set;}

		/// <summary>
		/// Moved alongside TitleBackground on scroll, but placed at a different offset.
		/// </summary>
		[ChildReference("FilterButtons")]
		public RectTransform FilterButton { get; set; }

		[ChildReference("FilterButtons/MyLessons")]
		public Toggle        MyLessons { get; set; }

		/// <summary>
		/// Label colour switches between white and green as the toggle turns on and off.
		/// </summary>
		[ChildReference("FilterButtons/MyLessons/TextMeshPro Text")]
		public IText MyLessonsText { get; set; }

		[ChildReference("FilterButtons/CompletedLessons")]
		public Toggle CompletedLessons { get; set; }

		[ChildReference("FilterButtons/CompletedLessons/TextMeshPro Text")]
		public IText CompletedLessonsText { get; set; }
	}
}
