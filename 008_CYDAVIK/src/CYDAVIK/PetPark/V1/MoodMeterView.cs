/*
 * Binds the mood meter's parts: the heart button, its fill image, the pulse and spawn particle
 * systems, and a BoxCollider2D taken from the same HeartButton object as the button.
 */
using CYDAVIK.PetPark.V1.Interfaces;
using CYDAVIK.UIServices.V1.Core;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PetPark.V1
{
    public class MoodMeterView : View, IMoodMeterView
    {
        [ChildReference("HeartButton")]
        public Button ButtonMoodMeter { get; set; }

        [ChildReference("HeartButton/Heart_Fill")]
        public Image HeartFill { get; set; }

        [ChildReference("HeartButton/HeartBump")]
        public ParticleSystem Pulse { get; set; }

        [ChildReference("HeartSpawn")]
        public ParticleSystem HeartSpawnParticles { get; set; }

        [ChildReference("HeartButton")]
        public BoxCollider2D HeartCollider { get; set; }
    }
}
