/*
 * Gives the bar controller its raycaster, canvas group and five button objects, each found by
 * child name through ChildReference. The controller keys the buttons by interaction type.
 */
using CYDAVIK.UIServices.V1.Core;
using CYDAVIK.PetPark.V1.Interfaces.Interactions;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PetPark.V1.Interactions
{
	
	public class InteractionBarView : View, IInteractionBarView
	{
		/// <summary>
		/// Disabling this raycaster blocks pointer input to every button on the bar.
		/// </summary>
		[ChildReference]
		public GraphicRaycaster Raycaster { get; private set; }
		[ChildReference]
		public CanvasGroup CanvasGroup { get; private set; }
		[ChildReference("FeedButton")]
		public GameObject FeedButton { get; set; }

		[ChildReference("WaterButton")]
		public GameObject WaterButton { get; set; }

		[ChildReference("WashButton")]
		public GameObject WashButton { get; set; }

		[ChildReference("PlayButton")]
		public GameObject PlayButton { get; set; }

		[ChildReference("LearnButton")]
		public GameObject LearnButton { get; set; }
	}
}
