/*
 * Exposes the main pet park screen's UI and scene objects to its controllers, each bound by a
 * ChildReference path under Content. Most paths sit under Content/PetParkUI. The pet spawn point
 * lives in the Content/PetPark branch and the back button under ButtonWithParameters.
 */
using UnityEngine;
using CYDAVIK.UIServices.V1.Core;
using CYDAVIK.PetPark.V1.Interfaces;
using UnityEngine.UI;

namespace CYDAVIK.PetPark.V1
{
		public class PetParkView : View, IPetParkView
		{
		/// <summary>
		/// Unlike the other views here, these setters are public, so any holder of the view can
		/// replace these references.
		/// </summary>
		[ChildReferenceAttribute( "Content/PetParkUI" )]
		public GameObject UICanvas { get; set; }

		[ChildReferenceAttribute( "Content/PetParkUI/Heart" )]
		public GameObject MoodMeter { get; set; }

		[ChildReferenceAttribute( "Content/ParkActions" )]
		public GameObject PetInteractions { get; set; }

		[ChildReferenceAttribute( "Content/PetPark/PetSpace/PetSpawn" )]
		public GameObject PetSpot { get; set; }

		[ChildReferenceAttribute( "Content/PetParkUI/ThoughtBubble" )]
		public GameObject ThoughtBubble { get; set; }

		[ChildReferenceAttribute( "Content/PetParkUI/InteractionBar" )]
		public GameObject InteractionBar { get; set; }

		[ChildReferenceAttribute( "Content/PetParkUI/PetName" )]
		public GameObject PetName { get; set; }

		[ChildReferenceAttribute( "Content/PetParkUI/PetSelector" )]
		public GameObject PetSelector { get; set; }

		[ChildReferenceAttribute( "Content/ButtonWithParameters/BackButton" )]
		public Button ButtonBack { get; set; }
		}
}
