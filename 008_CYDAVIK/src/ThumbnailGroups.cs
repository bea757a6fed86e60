using System;
using System.Collections.Generic;
using CYDAVIK.Core.V1.AppData;
using Newtonsoft.Json;
using UnityEngine;

//===========================================
/// <summary>
/// Represents a collecton ThumbnailData objects grouped together by a name
/// - This can be used to create specialized thumbnail groups for a specific game
/// - Within the group each thumbnail data object contains a collection of keys that will map to the 
///     thumbnail data object.
/// </summary>
[Serializable]
[JsonObject]
public class ThumbnailGroups
{
    //--------------------------
    // Editor Fields

    [SerializeField]
    [JsonProperty("group_name")]
    private string thumbnailGroupName = null;

    [SerializeField]
    [JsonProperty("data")]
    private List<ThumbnailData> thumbnailDataList = null;


    //--------------------
    // Properties
    [JsonIgnore]
    public string ThumbnailGroupName { get { return thumbnailGroupName; } }

    [JsonIgnore]
    public List<ThumbnailData> ThumbnailDataList { get { return this.thumbnailDataList; } }

    // ------------------
    public bool TryGetThumbnailData(string key, out ThumbnailData thumbData)
    {
        // thumbData stays null whenever the method returns false.
        thumbData = null;

        for(int i = 0; i < ThumbnailDataList.Count; ++i)
        {
            if( ThumbnailDataList[i].HasThumbnailKey(key))
            {
                thumbData = ThumbnailDataList[i];
                return true;
            }
        }
        return false;
    }
}
