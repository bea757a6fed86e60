using CYDAVIK.Core.V1.Settings;
using CYDAVIK.WebServices.V1;
using System;
using UnityEngine;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace CYDAVIK.DalneTia.MyRoom
{

    public static class APICalls
    {
        [Serializable]
        public class SaveItemArguments
        {
            public long member_item_id;
            public long room_id;
            public int x_coordinate;
            public int y_coordinate;
            public int z_coordinate;
        }

        // Get Info
        public static void GetInfoPayload(int roomId, Action<CYDAVIKWebServicesResponseWithLayout<Payloads.V1.GetInfoPayload>> onComplete
            , Action onFailure = null, Action onTimeout = null)
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            string deviceOs = 
#if UNITY_IPHONE
                "ios";
#else
                "android";
#endif
            float dpi = Screen.dpi;
            float screenSize = QualityManager.GetDisplaySize();
            dictionary.Add("dpi", dpi.ToString());
            dictionary.Add("diagonal_screen_size", screenSize.ToString());
            if (roomId >= 0)
            {
                dictionary.Add("arguments", JsonConvert.SerializeObject(new string[2] { deviceOs, roomId.ToString() }));
            }
            else
            {
                dictionary.Add("arguments", JsonConvert.SerializeObject(new string[1] { deviceOs }));
            }
            WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponseWithLayout<Payloads.V1.GetInfoPayload>>("my_room_get_info", dictionary, onComplete, onFailure, onTimeout);
        }

        // Save Avatar State
        public static void SaveAvatarStatePayload(long roomId, Vector3 convertedCoordinates, Action<CYDAVIKWebServicesResponse<Payloads.V1.SaveAvatarStatePayload>> onComplete
            , Action onFailure = null, Action onTimeout = null)
        {
            int xCoord = Mathf.RoundToInt(convertedCoordinates.x);
            int yCoord = Mathf.RoundToInt(convertedCoordinates.y);
            int zCoord = (int)convertedCoordinates.z;
            string args = $"[{roomId}, {{\"x_coordinate\": {xCoord}, \"y_coordinate\": {yCoord}, \"z_coordinate\": {zCoord} }} ]";
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary.Add("arguments", args);

            WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<Payloads.V1.SaveAvatarStatePayload>>("my_room_save_avatar_state", dictionary, onComplete, onFailure, onTimeout);
        }

        /// <summary>
        /// Saving an item's location in a room
        /// </summary>
        public static void SaveItemStatePayload(long memberItemId, long roomId, Vector3 convertedCoordinates, Action<CYDAVIKWebServicesResponse<Payloads.V1.SaveItemStatePayload>> onComplete
            , Action onFailure = null, Action onTimeout = null)
        {
            // The API is picky about types.  Using a dictionary of strings, and then to the int / long, causes it to fail compliance.
            SaveItemArguments info = new SaveItemArguments();
            info.member_item_id = memberItemId;
            info.room_id = roomId;
            info.x_coordinate = Mathf.RoundToInt(convertedCoordinates.x);
            info.y_coordinate = Mathf.RoundToInt(convertedCoordinates.y);
            info.z_coordinate = (int)convertedCoordinates.z;
            Dictionary<string, string> dictionary = new Dictionary<string, string>();

            dictionary.Add("arguments", "[" + JsonConvert.SerializeObject(info) + "]");

            WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<Payloads.V1.SaveItemStatePayload>>("my_room_save_item_state", dictionary, onComplete, onFailure, onTimeout);
        }

        // Set Room Property
        public static void SetRoomProperty(long roomId, string property, long memberItemId, Action<CYDAVIKWebServicesResponse<Payloads.V1.SetRoomPropertyPayload>> onComplete
            , Action onFailure = null, Action onTimeout = null)
        {
            string jsonArgument = string.Format("[{0}, \"{1}\", {2}]", roomId, property, memberItemId);

            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary.Add("arguments", jsonArgument);

            WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<Payloads.V1.SetRoomPropertyPayload>>("my_room_set_room_property", dictionary, onComplete, onFailure, onTimeout);
        }

        // Save Last Location
        public static void SaveLastLocation(long roomId, Action<CYDAVIKWebServicesResponse<Payloads.V1.SaveLastLocationPayload>> onComplete
            , Action onFailure = null, Action onTimeout = null)
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            string roomIdParam = string.Empty + roomId;
            dictionary.Add("arguments", JsonConvert.SerializeObject(new string[1] { roomIdParam }));
            WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<Payloads.V1.SaveLastLocationPayload>>("my_room_save_last_location", dictionary, onComplete, onFailure, onTimeout);
        }


        /// <summary>
        /// Requests API to unlock a location by paying the price
        /// </summary>
        public static void BuyLocation(long roomId, Action<CYDAVIKWebServicesResponse<Payloads.V1.BuyLocationPayload>> onComplete
            , Action onFailure = null, Action onTimeout = null)
        {
            string deviceOs =
#if UNITY_IPHONE
                "ios";
#else
                "android";
#endif
            float dpi = Screen.dpi;
            float screenSize = QualityManager.GetDisplaySize();
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary.Add("dpi", dpi.ToString());
            dictionary.Add("diagonal_screen_size", screenSize.ToString());
            dictionary.Add("arguments", JsonConvert.SerializeObject(new string[2] { deviceOs, roomId.ToString() }));
            WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<Payloads.V1.BuyLocationPayload>>("my_room_buy_room", dictionary, onComplete, onFailure, onTimeout);
        }
    }
}
