/*
 * Serializes the assigned audio store file to JSON with Json.NET on Start and logs the result, in
 * edit mode as well as in play mode.
 */
using CYDAVIK.Core.V1.Audio;
using Newtonsoft.Json;
using UnityEngine;

[ExecuteInEditMode]
public class AudioStoreCreator : MonoBehaviour
{
    public AudioStorefile m_audioStorefile;

    void Start()
    {
        string json = JsonConvert.SerializeObject(m_audioStorefile);
        Debug.Log(json);
    }
}
