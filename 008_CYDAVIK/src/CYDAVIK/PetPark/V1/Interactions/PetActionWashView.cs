/*
 * Wash view whose properties map to named children: soap-phase parts sit under SoapCursor and
 * rinse-phase parts under RinseCursor. Attach point A travels with the rinse cursor while point B
 * sits at the view root, so the controller's rope hose stretches between the moving cursor and a
 * fixed anchor. The water particle position and the two rinse points define the triangle that
 * removes bubbles.
 */
using UnityEngine;
using CYDAVIK.UIServices.V1.Core;
using CYDAVIK.PetPark.V1.Interfaces.Interactions;
using UnityEngine.UI;

namespace CYDAVIK.PetPark.V1.Interactions
{
  public class PetActionWashView : PetActionView, IPetActionWashView
  {
    [ChildReference("SoapCursor")]
    public Transform SoapCursor { get; set; }

    [ChildReference("SoapCursor/Image")]
    public Image SoapCursorImage { get; set; }

    [ChildReference("SoapCursor/BubbleParticles")]
    public ParticleSystem BubbleParticleSystem { get; set; }

    [ChildReference("RinseCursor")]
    public Transform RinseCursor { get; set; }

    [ChildReference("RinseCursor/Image")]
    public Image RinseCursorImage { get; set; }

    [ChildReference("RinseCursor/WaterParticles")]
    public ParticleSystem WaterParticleSystem { get; set; }

    [ChildReference("RinseCursor/Splash-Collider")]
    public GameObject SplashCollider { get; set; }

    [ChildReference("RinseCursor/RinsePointA")]
    public Transform RinsePointA { get; set; }

    [ChildReference("RinseCursor/RinsePointB")]
    public Transform RinsePointB { get; set; }

    [ChildReference("RinseCursor/RinseHoseAttachPointA")]
    public Transform RinseHoseAttachPointA { get; set; }

    [ChildReference("RinseHoseAttachPointB")]
    public Transform RinseHoseAttachPointB { get; set; }
  }
}
