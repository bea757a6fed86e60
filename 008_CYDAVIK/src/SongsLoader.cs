/*
 * Loads the keyboard's song list and hands it to MusicButtonManager. Initialize asks the
 * unity_get_assets endpoint for the Keyboard_Songs_en asset paths. On success, a coroutine starts
 * one WWW download per song JSON up front and then waits on each in turn. Each JSON is
 * deserialised and its musicPath is rewritten against the JSON's own URL before the buttons are
 * filled. Initialize resets the list, so each call builds it from empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Newtonsoft.Json;

using CYDAVIK.SubjectPagesKeyboard.V1.JSON;
using CYDAVIK.WebServices.V1;

public class SongsLoader : MonoBehaviour
{
	public MusicButtonManager m_musicButtonManager;

	private List<JsonSongInfo> m_songInfoList;

	public void Initialize()
	{
		m_songInfoList = new List<JsonSongInfo>();


		// DownloadJsons reads the payload's assetInfo under the same Keyboard_Songs_en name.
		string assetRawString = "[[\"Keyboard_Songs_en\"]]";
		
		Dictionary<string, string> parametersDict = new Dictionary<string, string>();
        parametersDict.Add("arguments", assetRawString);
		
        CYDAVIK.WebServices.V1.WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<AssetPathPayload>>(
            "unity_get_assets",
            parametersDict,
            OnDownloadJsons);
	}
	
	private void DownloadJsonsFromResources(string path)
    {
		// In this local variant, each musicPath is made relative to its JSON's folder. For
		// example, the entry "songs/a" with musicPath "a.mp3" gives "songs/a.mp3".
		TextAsset txt = (TextAsset)Resources.Load(path, typeof(TextAsset));
		
        string content = txt.text;
		
		CYDAVIK.SubjectPagesKeyboard.V1.JSON.JsonGetAsset keyboardAssets = JsonConvert.DeserializeObject<CYDAVIK.SubjectPagesKeyboard.V1.JSON.JsonGetAsset>(content);

		var songs = keyboardAssets.payload.asset_info["Keyboard_Songs_en"];
		
		foreach (var entry in songs)
		{
			TextAsset txtSong = (TextAsset)Resources.Load(entry.Value, typeof(TextAsset));
		
			string json = txtSong.text;

			// Now read it
			JsonSongInfo songInfo = JsonConvert.DeserializeObject<JsonSongInfo>(json);
			
            songInfo.musicPath = Path.GetDirectoryName(entry.Value) + "/" + songInfo.musicPath;
			
			m_songInfoList.Add(songInfo);
		}
		
		
		m_musicButtonManager.Initialize(m_songInfoList);
    }

	private void OnDownloadJsons(CYDAVIKWebServicesResponse<AssetPathPayload> jsonPayload)
    {
		CYDAVIKWebServicesResponse<AssetPathPayload> wsaJSONModel = null;
		
        wsaJSONModel = jsonPayload;
		
        // A null response or an m_success of false both stop here, and the song buttons are then
        // never initialised.
        if (wsaJSONModel == null)
		{
            Debug.LogError("Error downloading song jsons");
            return;
		}
        
		if (!wsaJSONModel.m_success)
		{
			Debug.LogError("Error downloading song jsons");
			return;
		}
		
		StartCoroutine(DownloadJsons(wsaJSONModel.m_payload));	
    }
		

    private IEnumerator DownloadJsons(AssetPathPayload payload)
    {
        Dictionary<string, string> dict = payload.assetInfo["Keyboard_Songs_en"];
        Dictionary<string, WWW> wwwDict = new Dictionary<string, WWW>();

        foreach (KeyValuePair<string, string> entry in dict)
        {
			string newUri = string.Empty;
			
			newUri = WebServicesWrapper.instance.GetDomainWithKey("cdn_content_root_url") + entry.Value;


            // All requests are started before any of them is awaited, so the downloads overlap.
            WWW www = new WWW(newUri);
            wwwDict.Add(entry.Key, www);
		}

        foreach (KeyValuePair<string, WWW> entry in wwwDict)
        {
            // A failed request or an empty body is logged and skipped before the parser below.
            yield return entry.Value;
			
            if (!string.IsNullOrEmpty(entry.Value.error) || string.IsNullOrEmpty(entry.Value.text))
            {
                Debug.LogError("Error downloading song json: " + entry.Key);
                continue;
            }

            JsonSongInfo songInfo = JsonConvert.DeserializeObject<JsonSongInfo>(entry.Value.text);
            
			var _url = entry.Value.url;
			var _name = songInfo.musicPath;
			// For example, the URL ".../songs/twinkle.json" with musicPath "twinkle.mp3" gives
			// ".../songs/twinkle.mp3".
			var _dir = _url.Substring(0, _url.LastIndexOf('/') + 1);
			
			songInfo.musicPath =  _dir + _name;
            m_songInfoList.Add(songInfo);
        }
		

        // This runs after every request has been awaited. Skipped songs leave fewer buttons
        // active, because MusicButtonManager hides the unused ones.
        m_musicButtonManager.Initialize(m_songInfoList);
		
    }
}
