/*
 * Exposes the button's child components to its controller through ChildReference properties: the
 * canvas group used for enable fading, the icon image, a text box, and the three mood objects that
 * the controller switches between.
 */
using CYDAVIK.UIServices.V1.Core;
using CYDAVIK.PetPark.V1.Interfaces.Interactions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PetPark.V1.Interactions
{
	public class InteractionBarButtonView : View, IInteractionBarButtonView
	{
		[ChildReference]
		public CanvasGroup CanvasGroup { get; private set; }
		[ChildReference] public Image Icon { get; set; }
		[ChildReference("Text")]
		public TextMeshProUGUI TextBox { get; set; }
		/// <summary>
		/// The child names bad, meh and good back the Bad, Neutral and Good properties.
		/// </summary>
		[ChildReference("bad")] public GameObject Bad { get; set; }
		[ChildReference("meh")] public GameObject Neutral { get; set; }
		[ChildReference("good")] public GameObject Good { get; set; }
	}
	
}
