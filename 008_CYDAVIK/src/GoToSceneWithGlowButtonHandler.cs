/*
 * Button that fades a glow effect on press and release. On click it plays the effect, then
 * navigates to the scene named after the clicked object. Initialize copies the Button's normal
 * colour onto the Image on the same object and disables the Button component. Holding stops
 * content audio and plays a sound named after this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Pages.V1;
using CYDAVIK.UnityAudio.V1;

[ButtonHandlerClass("GoToSceneWithGlow")]
public class GoToSceneWithGlowButtonHandler : ButtonHandlerAdditionalContentParametersHandler
{
    public override void Initialize()
    {

        Button button = GetComponent<Button>();
        Image glow = GetComponent<Image>();

        if (button != null && glow != null)
        {
            glow.color = button.colors.normalColor;
            // With the Button disabled, its own colour transitions no longer change the image.
            button.enabled = false;
        }
    }

    public override void OnButtonClicked(GameObject sender)
    {
        SendClickAnalytics();
        StartCoroutine(MakeTransitionWithEffect(sender));
    }
    
    public override void OnButtonDown(GameObject sender)
    {
        StartCoroutine(ChangeEffectAlpha(sender, 1f, true, false));
    }

    public override void OnButtonUp(GameObject sender)
    {
        StartCoroutine(ChangeEffectAlpha(sender, 1f, false, true));
    }

    public override void OnHold(GameObject sender)
    {
        UnityAudioPlayerController.instance.StopAllSounds(AudioGroupType.CONTENT_AUDIO);
        UnityAudioPlayerController.instance.PlaySoundById(this.name);
    }

    /// <summary>
    /// Empty override, so release does nothing here.
    /// </summary>
    public override void OnRelease(GameObject sender)
    {
    }
    IEnumerator MakeTransitionWithEffect(GameObject button)
    {
        string sceneName = button.name;
        // Navigation waits for the effect coroutine to finish, and the scene name is read before
        // waiting.
        yield return StartCoroutine(ChangeEffectAlpha(button, 1f, true, true));
        Transmitter.instance.Send<NavigationEventRequestedSC>(new NavigationEventRequestedSC(sceneName));
    }
}
