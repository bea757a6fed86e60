/*
 * Drives the farmer on the farm landing page. Awake finds the Spine skeleton under a fixed child
 * path. When the farmer voice-over finishes loading, the page runs the intro animation and that
 * clip together. Disabling the page resets animation track 0 to empty with no mix.
 */
using CYDAVIK.Pages.V1;
using UnityEngine;
using Spine.Unity;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.Analytics.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.Assets.V2;

public class FarmLandingPage : BasePageWithParameters {
	private const string AUDIO_PREFIX = "farm_landing_";
	private const string FARMER_VO = "farmer_vo";

	SkeletonGraphic  m_animatedObject;

	string m_introSequenceName = "Farmer_LandingPage";

	protected override void Awake() {
		base.Awake();

		GameObject farmer = transform.Find("Buttons/AnimationButtonWithParameters/Farmer/Farmer/").gameObject;
		m_animatedObject = farmer.GetComponent<SkeletonGraphic>();
		if(m_animatedObject == null) {
			Debug.LogError(string.Format("<color=#00faff>{0}</color>", "Could not find spine clip for farmer"));
		}
	}

	protected override void OnDisable() {
		base.OnDisable();
		if(m_animatedObject != null) {
			m_animatedObject.AnimationState.SetEmptyAnimation(0, 0);
		}
	}

	protected override void OnSoundLoaded(bool succes, string id) {
		LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
		if(succes) {
			if(id == AUDIO_PREFIX + FARMER_VO) {
				ReplayKeeperAnimation();
			}
		} else {
			Debug.LogWarning("Failed loading: " + id);
		}
	}

	private void ReplayKeeperAnimation() {
		if(gameObject.transform.parent.gameObject.activeInHierarchy == false || this.available == false ) {
			return;
		}

		// Mixes to an empty pose over 0.3 seconds, then queues the non-looping intro on the same
		// track after a 0.15 second delay.
		m_animatedObject.AnimationState.SetEmptyAnimation(0, 0.3f);
		
		m_animatedObject.AnimationState.AddAnimation(0, m_introSequenceName, false, 0.15f);
		UnityAudioPlayerController.instance.PlaySoundById(AUDIO_PREFIX + FARMER_VO);
	}

	private bool IsIntroPlaying() {
		return m_animatedObject != null && m_animatedObject.AnimationState.GetCurrent(0).animation.Name == m_introSequenceName;
	}
}
