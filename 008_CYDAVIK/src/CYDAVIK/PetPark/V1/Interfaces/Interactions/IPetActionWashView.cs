/*
 * Declares the wash action's view, which has two tools. One is a soap cursor with its image and
 * bubble particles. The other is a rinse cursor with its image, water particles and a splash
 * collider object. Two rinse points and two hose attach points, A and B, are given as Transforms.
 */
using CYDAVIK.UIServices.V1.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PetPark.V1.Interfaces.Interactions
{
    /// <summary>
    /// Contract for the view of the Pet Action Wash
    /// </summary>
    public interface IPetActionWashView : IPetActionView, IView
    {
        Transform SoapCursor { get; set; }
        Image SoapCursorImage { get; set; }
        ParticleSystem BubbleParticleSystem { get; set; }
        Transform RinseCursor { get; set; }
        Image RinseCursorImage { get; set; }
        ParticleSystem WaterParticleSystem { get; set; }
        GameObject SplashCollider { get; set; }
        Transform RinsePointA { get; set; }
        Transform RinsePointB { get; set; }
        Transform RinseHoseAttachPointA { get; set; }
        Transform RinseHoseAttachPointB { get; set; }
    }
}
