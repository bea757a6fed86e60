/*
 * Settable mood meter references: the press button, heart fill image, pulse and heart-spawn
 * particle systems, and a 2D heart collider.
 */
namespace CYDAVIK.PetPark.V1.Interfaces
{
	using CYDAVIK.UIServices.V1.Interfaces;
	using UnityEngine;
	using UnityEngine.UI;

	public interface IMoodMeterView : IView
	{
		Button ButtonMoodMeter { get; set; }
		Image HeartFill { get; set; }
		ParticleSystem Pulse { get; set; }
        ParticleSystem HeartSpawnParticles { get; set; }
        BoxCollider2D HeartCollider { get; set; }
	}
}
