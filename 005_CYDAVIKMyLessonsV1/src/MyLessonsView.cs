/*
 * Root screen view that binds the back button, the empty-state object, the lessons list container
 * and its filter strip through ChildReference paths under Content.
 */
using CYDAVIK.UIServices.V1.Core;

using UnityEngine;
using UnityEngine.UI;

using CYDAVIK.UIServices.V1.Interfaces;

namespace CYDAVIK.MyLessons.V1
{
    public class MyLessonsView : View, IMyLessonsView
    {
		[ChildReference("Content/Buttons/BackButton")]
		public Button ButtonBack { get; set; }

		/// <summary>
		/// Deactivated when lessons exist; when the payload has no lesson ids, MyLessonsController
		/// hands it to the no-lessons controller.
		/// </summary>
		[ChildReference("Content/MyLessonsUI/NoLessonsAvailable")]
		public GameObject NoLessonsAvailable { get; set; }

		[ChildReference("Content/MyLessonsUI/LessonsList")]
		public GameObject LessonsList {get;set;}

		/// <summary>
		/// Nested under LessonsList. MyLessonsController hides only this strip when there are no
		/// lessons to filter.
		/// </summary>
		[ChildReference("Content/MyLessonsUI/LessonsList/FilterButtons")]
		public GameObject FilterButtons {get;set;}
    }
}
