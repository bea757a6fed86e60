/*
 * Holds the parts of one activity tile, each property bound through ChildReference to the object
 * at the given path under the view.
 */
using CYDAVIK.UIServices.V1.Core;
using CYDAVIK.MyLessons.V1.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.MyLessons.V1
{
	/// <summary>
	/// One activity tile of a lesson row (Resources MyLessons/MyLessonsActivity).
	/// </summary>
	public class ActivityView : View, IActivityView
	{
		[ChildReference("Title")]
		public IText Title { get; set; }
		[ChildReference("Thumbnail")]
		public RawImage Thumbnail { get; set; }
		/// <summary>
		/// The count text lives under this object, so deactivating CompleteCount hides the text as
		/// well.
		/// </summary>
		[ChildReference("CompleteCount")]
		public GameObject CompleteCount { get; set; }
		[ChildReference("CompleteCount/CompleteCountText")]
		public IText CompleteCountText { get; set; }
		[ChildReference("")]
		public Button GoToActivityButton { get; set; }
		/// <summary>
		/// Background and CompletedBackground are separate objects, so the normal and completed
		/// looks can be switched independently.
		/// </summary>
		[ChildReference("Background")]
		public GameObject Background { get; set; }
		[ChildReference("CompletedBackground")]
		public GameObject CompletedBackground { get; set; }
	}
}
