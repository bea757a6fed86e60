/*
 * Exposes the interaction view's child objects, each found by the name given in its ChildReference
 * attribute. There is a thought bubble and one container for each pet action. The interaction
 * controller passes these containers to the view factory, which creates the action controller for
 * each interaction type.
 */
using CYDAVIK.PetPark.V1.Interfaces;
using CYDAVIK.UIServices.V1.Core;
using UnityEngine;

namespace CYDAVIK.PetPark.V1
{
    /// <summary>
    /// Pet interaction view.
    /// </summary>
    public class PetInteractionView : View, IPetInteractionView
    {
        [ChildReference("ThoughtBubble")]
        public GameObject ThoughtBubble { get; set; }

        [ChildReference("Feed")]
        public GameObject ActionFeed { get; set; }

        [ChildReference("Water")]
        public GameObject ActionWater { get; set; }

        [ChildReference("Wash")]
        public GameObject ActionWash { get; set; }

        [ChildReference("Play")]
        public GameObject ActionPlay { get; set; }

        [ChildReference("Petting")]
        public GameObject ActionPetting { get; set; }

        [ChildReference("Learn")]
        public GameObject ActionLearn { get; set; }

        [ChildReference("Celebrate")]
        public GameObject ActionCelebrate { get; set; }
    }
}
