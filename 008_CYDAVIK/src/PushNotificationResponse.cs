/*
 * Adds the JSON "success" flag to the base web-service response fields.
 */
using DG.Tweening;
using Newtonsoft.Json;
using UnityEngine;
using CYDAVIK.WebServices.V1;
using CYDAVIK;

public class PushNotificationResponse : WebServicesResponse {
    [JsonProperty(PropertyName = "success")]
    public bool m_success;
}
