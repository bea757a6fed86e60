/*
 * View contract for the pet name bar: its canvas group, badge container and level text, name input
 * field, celebration particles, and star collider.
 */
using CYDAVIK.UIServices.V1.Interfaces;
using UnityEngine;
using TMPro;

public interface IPetNameBarView : IView
{
	CanvasGroup CanvasGroup { get; }
	Transform Badges { get; set; }
	TextMeshProUGUI BadgeLevelText { get; set; }
	TMP_InputField PetNameField { get; set; }
	ParticleSystem CelebrationParticles { get; set; }
	BoxCollider2D StarCollider { get; set; }
}
