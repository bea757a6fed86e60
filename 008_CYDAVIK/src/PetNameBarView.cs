/*
 * Exposes the pet name bar's parts to its controller, each bound by ChildReference name: the fade
 * group, badges, level text, name field, celebration particles and collider.
 */
using CYDAVIK.UIServices.V1.Core;
using UnityEngine;
using TMPro;

/// <summary>
/// PetNameBarView
/// </summary>
public class PetNameBarView : View, IPetNameBarView
{
    [ChildReference("")]
    public CanvasGroup CanvasGroup { get; private set; }

    [ChildReference("Badges")]
    public Transform Badges { get; set; }

    [ChildReference("BadgeLevel")]
    public TextMeshProUGUI BadgeLevelText { get; set; }

    [ChildReference("NameInputField")]
    public TMP_InputField PetNameField { get; set; }

    [ChildReference("Stars")]
    public ParticleSystem CelebrationParticles { get; set; }

    /// <summary>
    /// Binds to the same Badges child as the Badges property, so this collider sits on the badge
    /// container.
    /// </summary>
    [ChildReference("Badges")]
    public BoxCollider2D StarCollider { get; set; }
}
