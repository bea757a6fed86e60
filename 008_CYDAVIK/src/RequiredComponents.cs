/*
 * Keeps its object alive across scene loads and applies the iOS mute-switch setting on Awake, then
 * in Start loads the local config and, one frame later, requests navigation to the splash page.
 */
using System.Collections;

using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.AppData;

using UnityEngine;

public class RequiredComponents : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        UtilsIOS.IgnoreMuteSwitch();
    }

    void Start()
    {
        AppData.LoadLocalConfigFile();
        StartCoroutine(GotoSplashScreen());
    }



    public IEnumerator GotoSplashScreen()
    {
        yield return null;
        Transmitter.instance.Send(new NavigationEventRequestedSC("InitBeforeLoginSplashPage"));
    }
}
