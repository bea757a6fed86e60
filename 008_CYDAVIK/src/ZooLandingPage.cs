/*
 * Drives the landing page's Spine zookeeper. When the keeper voice-over finishes loading, the
 * intro animation is queued after a short mix to empty and the sound is played. When the intro
 * completes, the idle animation loops. The Complete listener is attached on enable and removed on
 * disable, where the track is also emptied. Awake finds the skeleton by a fixed child path.
 */
using Spine.Unity;
using UnityEngine;

using CYDAVIK.Core.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.Pages.V1;

public class ZooLandingPage : BasePageWithParameters
{
    private SkeletonGraphic m_animatedObject;

    private string m_currentAnimation;
    /// <summary>
    /// Looped after the intro completes.
    /// </summary>
    private const string m_idleSequenceName = "ZooGirl_Idle";
    private string m_introSequenceName = "ZooGirl_LandingPage";

    private const string AUDIO_PREFIX = "zoo_landing_";
    private const string KEEPER_VO = "zookeeper_vo";

    protected override void Awake()
    {
        base.Awake();

        GameObject animObject = transform.Find("Buttons/AnimationButtonWithParameters/ZooKeeper/ZooKeeper/ZooKeeper").gameObject;
        m_animatedObject = animObject.GetComponent<SkeletonGraphic>();

        if (m_animatedObject == null)
        {
            // A missing SkeletonGraphic is only logged. OnEnable and OnDisable then skip their
            // animation calls.
            Debug.LogError(string.Format("<color=#00faff>{0}</color>", "Could not find spine clip for zoo keeper"));
        }
    }
    protected override void OnEnable()
    {
        base.OnEnable();
        if (m_animatedObject != null)
        {
            m_animatedObject.AnimationState.Complete += AnimationState_Complete;
        }
    }

   

   
    protected override void OnDisable()
    {
        base.OnDisable();
        if (m_animatedObject != null)
        {
            // Emptying track 0 with no mix stops the keeper at once, so the next replay starts
            // from an empty track.
            m_animatedObject.AnimationState.SetEmptyAnimation(0, 0f);
            m_animatedObject.AnimationState.Complete -= AnimationState_Complete;
        }
    }

    protected override void OnSoundLoaded(bool succes, string id)
    {
        // The progress indicator is hidden for every loaded sound, whether or not loading
        // succeeded.
        LoadingIndicatorHandler.instance.ShowProgressIndicator(false, null);
        if (succes)
        {
            // Only the id "zoo_landing_zookeeper_vo" triggers the replay.
            if (id == AUDIO_PREFIX + KEEPER_VO)
            {
                //sometimes its awake, but not enabled, and you will get: "StackTrace:Value cannot be null. Parameter name: container3"
                //thats why we have the check in ReplayKeeperAnimation
                ReplayKeeperAnimation();
            }
        }
        else
        {
            Debug.LogWarning("Failed loading: " + id);
        }
    }

    void ReplayKeeperAnimation()
    {
        // Skips the replay when the parent is inactive in the hierarchy or the inherited available
        // flag is false.
        if (!gameObject.transform.parent.gameObject.activeInHierarchy || !available)
            return;

        // Mixes to empty over 0.3 seconds and then queues the intro once, not looping, with a 0.15
        // delay. The voice-over starts immediately.
        m_animatedObject.AnimationState.SetEmptyAnimation(0, 0.3f);
        m_animatedObject.AnimationState.AddAnimation(0, m_introSequenceName, false, 0.15f);
        UnityAudioPlayerController.instance.PlaySoundById(AUDIO_PREFIX + KEEPER_VO, null, null, false);
    }

    void AnimationState_Complete(Spine.TrackEntry trackEntry)
    {
        Debug.Log(string.Format("<color=#00faff>{0}</color>", "trackEntry name is :" + trackEntry.Animation.Name + ":"));

        // Only completion of the intro switches to the looping idle. Completion events for the
        // idle match nothing here.
        if (trackEntry.Animation.Name == m_introSequenceName)
        {
            m_animatedObject.AnimationState.SetAnimation(0, m_idleSequenceName, true);
        }
    }

    bool IsIntroPlaying()
    {
        // True only when the entry on track 0 is the intro animation.
        return m_animatedObject != null && m_animatedObject.AnimationState.GetCurrent(0).Animation.Name == m_introSequenceName;
    }
}
