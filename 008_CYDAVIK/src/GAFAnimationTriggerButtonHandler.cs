/*
 * Tap handler that sends click analytics, restarts every GAF movie clip under this button, and
 * plays a sound whose id is the game object's name.
 */
using UnityEngine;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.Pages.V1;
using GAF.Core;

[ButtonHandlerClass("GAFAnimationTrigger")]
public class GAFAnimationTriggerButtonHandler : ButtonHandlerAdditionalContentParametersHandler
{
    GAFMovieClip[] m_movieclips;

    protected override void Awake()
    {
        base.Awake();

        if (m_movieclips == null)
        {
            // Collected once, including clips on this object but not on inactive children. Clips
            // added later are not picked up.
            m_movieclips = (GetComponentsInChildren<GAFMovieClip>());
        }
    }

    public override void OnButtonClicked(GameObject sender)
    {
        SendClickAnalytics();

        if (m_movieclips != null)
        {
            foreach (GAFMovieClip movieclip in m_movieclips)
            {
                // Stopping before playing restarts a clip that is already running.
                movieclip.stop();
                movieclip.play();
            }
        }
        else
        {
            Debug.Log("No movieclips on " + name + " button");
        }

        UnityAudioPlayerController.instance.PlaySoundById(name);
    }
}
