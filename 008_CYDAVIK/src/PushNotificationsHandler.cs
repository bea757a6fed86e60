/*
 * Unity component whose HandleSC accepts a UnityWebviewValidatedSC and returns without using it.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using DG.Tweening;
using UnityEngine.Networking;
using Newtonsoft.Json;

public class PushNotificationsHandler : MonoBehaviour
{
    public void HandleSC(UnityWebviewValidatedSC logInSuccess)
    {
    }
}
