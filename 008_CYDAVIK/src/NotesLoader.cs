/*
 * Fetches the note audio list at Start and preloads every note sound from the CDN under its key.
 * It then publishes one NoteAudio per key to the KeyboardModel and starts the sibling SongsLoader.
 * KeyboardModel has to be set before the download callback runs, because LoadWithAudioCore writes
 * into it. Song loading starts even when the notes response or payload is null.
 */
using System.Collections.Generic;
using UnityEngine;
using Ionic.Zlib;
using Newtonsoft.Json;

using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.SubjectPagesKeyboard.V1;
using CYDAVIK.SubjectPagesKeyboard.V1.JSON;
using CYDAVIK.SubjectPagesKeyboard.V1.Audio;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.WebServices.V1;

public class NotesLoader : MonoBehaviour
{
    private const int AUDIOS_PER_NOTE = 4;
    
    // Note Name, NoteAudio
    private Dictionary<string, NoteAudio> m_notes;
	private Dictionary<string, AudioClip> m_notesEditor;
    
	private KeyboardModel m_keyboardModel;

	private void Start()
    {
        m_notes = new Dictionary<string, NoteAudio>();
		m_notesEditor = new Dictionary<string, AudioClip>();

        // The dictionaries are created before the request so the callback can add entries to them.
        WebservicesAssets.Get<CYDAVIK.WebServices.V1.CYDAVIKWebServicesResponse<AssetPathPayload>>("Notes_Audio_en",
			OnDownloadNotes,
            OnGetAssetsFailed);
    }

    private void OnGetAssetsFailed()
    {
        Debug.LogError("Failed to get assets for NotesLoader");
    }

    public Dictionary<string, NoteAudio> Notes
    {
        get { return m_notes; }
    }

	public KeyboardModel KeyboardModel
	{
		get { return m_keyboardModel; }
		set { m_keyboardModel = value; }
	}
	
    private void OnDownloadNotes(CYDAVIK.WebServices.V1.CYDAVIKWebServicesResponse<AssetPathPayload> jsonPayload)
    {
        Debug.Log("OnDownloadNotes: " + jsonPayload);
        // Check it worked
        AssetPathPayload npsPayload = null;
		CYDAVIK.WebServices.V1.CYDAVIKWebServicesResponse<AssetPathPayload> npsResponse = jsonPayload;
		// A null response or a null payload skips note loading but still falls through to
		// InitializeSongsLoader.
		if (npsResponse != null)
        {
            npsPayload = npsResponse.m_payload;
        }
        // Init the loader
        if (npsPayload != null)
        {
			LoadWithAudioCore(npsPayload);
        }
        else
        {
            Debug.LogError("Error downloading song jsons");
        }
		
		InitializeSongsLoader();
    }

	private void LoadFromResources(string path)
	{
		// Reads the same asset list from a local TextAsset, loads each clip from Resources into
		// SoundNotesEditor, and then starts song loading. A duplicate key makes Add throw.
		TextAsset txt = (TextAsset)Resources.Load(path, typeof(TextAsset));
		
        string content = txt.text;
		
		CYDAVIK.SubjectPagesKeyboard.V1.JSON.JsonGetAsset keyboardAssets = JsonConvert.DeserializeObject<CYDAVIK.SubjectPagesKeyboard.V1.JSON.JsonGetAsset>(content);

		var song = keyboardAssets.payload.asset_info["Notes_Audio_en"];
                
		foreach (var entry in song)
		{
			AudioClip ac = Resources.Load(entry.Value, typeof(AudioClip)) as AudioClip;
			
			m_notesEditor.Add(entry.Key, ac );
		}

		
		m_keyboardModel.SoundNotesEditor = m_notesEditor;
		
		
		InitializeSongsLoader();
	}
	
	private void InitializeSongsLoader()
	{
        // If there is no SongsLoader on the same object, songs are never loaded.
        SongsLoader songsLoader = GetComponent<SongsLoader>();
        if (songsLoader != null)
        {
            songsLoader.Initialize();
        }
	}
	
	
	private void LoadWithAudioCore(AssetPathPayload payload)
	{

		Dictionary<string, string> dict = payload.assetInfo["Notes_Audio_en"];


		foreach (KeyValuePair<string, string> entry in dict)
		{
			// Each value is a path relative to the CDN root. For example, the value "notes/c4.mp3"
			// becomes the root URL followed by "notes/c4.mp3".
			string newUri = WebServicesWrapper.instance.GetDomainWithKey("cdn_content_root_url") + entry.Value;


			UnityAudioPlayerController.instance.PreloadSound(newUri, entry.Key);
			
			// The same key serves as the preload id and as the NoteAudio's key, and a duplicate
			// key makes Add throw.
			m_notes.Add(entry.Key, new NoteAudio(entry.Key));
		}


		m_keyboardModel.SoundNotes = m_notes;
	}
	
	private void OnPlaySound(string id)
	{
		Debug.Log("Playing sound: "+id);
	}
}
