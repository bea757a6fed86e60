/*
 * Exposes the card's transforms by child name: the card body, two back images, and the front
 * container that question prefabs go under.
 */
using CYDAVIK.UIServices.V1.Core;
using CYDAVIK.KrakenIoc.Core.V1;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.AE.V1
{
	public class CardView : View, ICardView
    {
        [ChildReference]
        public Transform CardObject { get; set; }

        [ChildReference("ImageBack")]
        public Transform BackImage { get; set; }

        [ChildReference("ImageComplete")]
        public Transform BackCompleteImage { get; set; }

        [ChildReference("CardFront")]
        public Transform QuestionContainer { get; set; }
    }
}
