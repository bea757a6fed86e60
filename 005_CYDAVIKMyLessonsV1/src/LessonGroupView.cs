/*
 * Holds the parts of one lesson row, each property bound through ChildReference to the object at
 * the given path under the view: header texts and markers, the two backgrounds and the horizontal
 * activity list.
 */
using CYDAVIK.UIServices.V1.Core;
using CYDAVIK.MyLessons.V1.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.MyLessons.V1
{
	/// <summary>
	/// One lesson row of the list (Resources MyLessons/LessonGroup).
	/// </summary>
	public class LessonGroupView : View, ILessonGroupView
	{
		[ChildReference("Header/LessonTitle")]
		public IText LessonTitle { get; set; }
		/// <summary>
		/// Activity tiles go under this content object, which sits inside the ScrollRect found at
		/// "Activities".
		/// </summary>
		[ChildReference("Activities/Viewport/ActivityContent")]
		public GameObject ActivityContainer { get; set; }
		[ChildReference("Header/NewLessonRibbon")]
		public GameObject NewLessonRibbon { get; set; }
		[ChildReference("Header/CompleteLessonIcon")]
		public GameObject CompleteLessonIcon { get; set; }
		[ChildReference("NormalBackground")]
		public GameObject NormalBackground { get; set; }
		[ChildReference("CompletedBackground")]
		public GameObject CompletedBackground { get; set; }
		/// <summary>
		/// AssignedTime is a child of the CompletionDate object, so hiding CompletionDateGameObject
		/// hides this text too.
		/// </summary>
		[ChildReference("Header/CompletionDate/AssignedTime")]
		public IText AssignedTime { get; set; }
		[ChildReference("Header/CompletionDate")]
		public GameObject CompletionDateGameObject { get; set; }
		/// <summary>
		/// The same "Activities" object that holds the activity container.
		/// </summary>
		[ChildReference("Activities")]
		public ScrollRect ScrollRect { get; set; }
	}
}
