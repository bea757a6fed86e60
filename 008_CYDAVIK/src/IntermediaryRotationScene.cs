/*
 * Start-up scene that settles the screen into landscape before the app continues. On iPhone 6
 * class devices it shows a black cover and toggles the orientation several times. Every device
 * then gets a forced landscape orientation, with auto-rotation limited to the two landscape modes.
 * Finally it tells OrientationManager to apply its default and sends
 * IntermediaryRotationSceneFinishedSC.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Core.V1.Settings;

/// <summary>
/// Carries no data; its arrival alone signals that the rotation sequence is done.
/// </summary>
public class IntermediaryRotationSceneFinishedSC : SynapseCommand
{
    public IntermediaryRotationSceneFinishedSC() : base()
    {

    }
}

public class IntermediaryRotationScene : MonoBehaviour {

    [SerializeField]
    private GameObject BlackImage;
    float DELAY_TIME = 0.1f;
    float WAIT_TIME = 0.1f;
    /// <summary>
    /// Number of orientation toggles, each followed by WAIT_TIME seconds.
    /// </summary>
    int ROTATE_TIME = 4;

    public IntermediaryRotationScene()
    {

    }

    private void Awake()
    {
        StartCoroutine(DoRotatesThenNavigate());
    }

    private IEnumerator DoRotatesThenNavigate()
    {
        string deviceName = QualityManager.GetRealDeviceName();
        if (deviceName.Contains("iPhone6") || deviceName.Contains("iPhone6s"))
        {
           
            // The black cover is shown only on the devices that get the toggles below.
            if (BlackImage != null)
            {
                BlackImage.SetActive(true);
            }
        }
        else
        {
           
            if (BlackImage != null)
            {
                BlackImage.SetActive(false);
            }
        }
        yield return new WaitForSeconds(DELAY_TIME);
        if (deviceName.Contains("iPhone6") || deviceName.Contains("iPhone6s"))
        {
            int rotateTimes = 0;
            // Starting in portrait, four toggles go landscape, portrait, landscape, portrait,
            // taking about 0.4 s and ending where they began; the block below then picks
            // landscape.
            while (rotateTimes < ROTATE_TIME)
            {
                if (Screen.orientation == ScreenOrientation.Portrait)
                {
                    Screen.orientation = ScreenOrientation.LandscapeLeft;
                }
                else
                {
                    Screen.orientation = ScreenOrientation.Portrait;
                }
                yield return new WaitForSeconds(WAIT_TIME);
                rotateTimes++;
            }
        }

        //this makes sure that we at least set up our orientation correctly at the start
        if (Screen.orientation != ScreenOrientation.LandscapeRight &&
            Screen.orientation != ScreenOrientation.LandscapeLeft &&
            Screen.orientation != ScreenOrientation.Landscape
            )
        {
            // Follows the physical landscape side if the device reports one; flat, portrait or
            // unknown readings fall back to LandscapeLeft.
            if (Input.deviceOrientation == DeviceOrientation.LandscapeRight)  
            {
                Screen.orientation = ScreenOrientation.LandscapeRight;
            }
            else if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft)
            {
                Screen.orientation = ScreenOrientation.LandscapeLeft;
            }
            else
            {
                Screen.orientation = ScreenOrientation.LandscapeLeft;
            }
        }

        //this restricts auto rotation to the two landscape orientations
        Screen.autorotateToPortrait = false;
        Screen.autorotateToPortraitUpsideDown = false;
        Screen.autorotateToLandscapeLeft = true;
        Screen.autorotateToLandscapeRight = true;
        // AutoRotation is set after the permission flags, so the screen can then turn only between
        // the two landscape modes.
        Screen.orientation = ScreenOrientation.AutoRotation;

        //this sets the OrientationManager to the default orientation each platform uses
        OrientationManager.Instance.SetNaturalOrientationPluginBool();

        // Short pause before signalling completion.
        yield return new WaitForSeconds(WAIT_TIME);
        Transmitter.instance.Send(new IntermediaryRotationSceneFinishedSC());
    }
}
