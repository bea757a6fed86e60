/*
 * Binds the card's child objects by path so PetParkSelectPetCard can reach its loading spinner,
 * tap area, name text, pet image, mood icons and badge container. Each ChildReference attribute
 * names a path under the card.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using CYDAVIK.UIServices.V1.Core;
using CYDAVIK.PetPark.V1.Interfaces;

namespace CYDAVIK.PetPark.V1
{
    public class PetParkSelectPetCardView : View, IPetParkSelectPetCardView
    {
        [ChildReference("ABCSpinner")]
        public GameObject LoadingIndicator { get; private set; }

        [ChildReference("Data")]
        public GameObject ClickContainer { get; private set; }

        [ChildReference("Data/Name")]
        public TextMeshProUGUI NameField { get; private set; }

        [ChildReference("Data/Pet")]
        public Image PetImage { get; private set; }

        /// <summary>
        /// The good, meh and bad children are the Good, Neutral and Bad icons that the card's mood
        /// map pairs with the happy, neutral and sad API moods.
        /// </summary>
        [ChildReference("Data/Mood/good")]
        public GameObject Good { get; private set; }

        [ChildReference("Data/Mood/meh")]
        public GameObject Neutral { get; private set; }

        [ChildReference("Data/Mood/bad")]
        public GameObject Bad { get; private set; }

        [ChildReference("Data/Badges")]
        public Transform BadgeContainer { get; private set; }
    }
}
