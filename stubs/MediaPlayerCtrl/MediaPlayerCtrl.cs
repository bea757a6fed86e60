// Stand-in for Easy Movie Texture (MediaPlayerCtrl): a video player device. It decodes no picture; it keeps its state and position on the
// player loop, raises OnReady, OnVideoFirstFrameReady and OnEnd, and takes the duration from the MP4 header when the file is at hand
// (a stream it cannot read lasts DefaultDurationMs).
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
    public enum MEDIAPLAYER_STATE { NOT_READY = 0, READY = 1, END = 2, PLAYING = 3, PAUSED = 4, STOPPED = 5, ERROR = 6 }
    public enum UnloadTextureType { DoNotChange = 0, SetNull = 1 }

    public delegate void VideoEnd();
    public delegate void VideoReady();
    public delegate void VideoFirstFrameReady();

    public const int DefaultDurationMs = 10000;

    public VideoReady OnReady;
    public VideoEnd OnEnd;
    public VideoFirstFrameReady OnVideoFirstFrameReady;

    public string m_strFileName;
    public bool m_bAutoPlay = true;
    public bool m_bLoop;
    public UnloadTextureType m_UnloadTextureType = UnloadTextureType.SetNull;
    public bool ApplyRectRatioFix;

    private MEDIAPLAYER_STATE m_State = MEDIAPLAYER_STATE.NOT_READY;
    private float m_PositionMs;
    private int m_DurationMs;
    private float m_Volume = 1f;
    private bool m_FirstFrameShown;
    private bool m_ReadyPending;
    private Texture2D m_Texture;

    public MEDIAPLAYER_STATE GetCurrentState() { return m_State; }
    public int GetDuration() { return m_State == MEDIAPLAYER_STATE.NOT_READY || m_State == MEDIAPLAYER_STATE.ERROR ? 0 : m_DurationMs; }
    public int GetSeekPosition() { return (int)m_PositionMs; }
    /// <summary>
    /// The volume is only stored and no sound ever plays in this stub, unlike the plugin, where it
    /// sets the playback volume of the video.
    /// </summary>
    public void SetVolume(float volume) { m_Volume = Mathf.Clamp01(volume); }
    /// <summary>
    /// No texture is created in this stub: it returns only what SetTexture last stored, or null
    /// after UnLoad with SetNull, while the plugin's player renders the video frames into a texture
    /// of its own.
    /// </summary>
    public Texture2D GetTexture() { return m_Texture; }
    public void SetTexture(Texture2D texture) { m_Texture = texture; }

    /// <summary>Opens a file (a path under StreamingAssets, or file://) or a stream (http/https); it becomes READY on the next frame, or ERROR when the file is missing.</summary>
    public void Load(string strFileName)
    {
        UnLoad();
        m_strFileName = strFileName;
        string path = LocalPath(strFileName);
        if (path != null && !File.Exists(path))
        {
            m_State = MEDIAPLAYER_STATE.ERROR;
            Debug.LogError("MediaPlayerCtrl: file not found " + path);
            return;
        }
        m_DurationMs = (path != null ? Mp4DurationMs(path) : 0) is int ms && ms > 0 ? ms : DefaultDurationMs;
        m_ReadyPending = true;
    }

    /// <summary>Downloads an http(s) video to the persistent data folder (once) and loads the local copy; other paths load as they are.</summary>
    public IEnumerator DownloadStreamingVideoAndLoad(string strURL)
    {
        if (!strURL.StartsWith("http://") && !strURL.StartsWith("https://")) { Load(strURL); yield break; }
        string file = Path.Combine(Application.persistentDataPath, Path.GetFileName(new Uri(strURL).LocalPath));
        if (!File.Exists(file))
        {
            var www = new WWW(strURL);
            yield return www;
            if (!string.IsNullOrEmpty(www.error)) { Debug.LogError("MediaPlayerCtrl: download failed " + www.error); m_State = MEDIAPLAYER_STATE.ERROR; yield break; }
            File.WriteAllBytes(file, www.bytes);
        }
        Load("file://" + file);
    }

    public void Play()
    {
        if (m_State == MEDIAPLAYER_STATE.NOT_READY || m_State == MEDIAPLAYER_STATE.ERROR) { m_bAutoPlay = true; return; }
        if (m_State == MEDIAPLAYER_STATE.END) m_PositionMs = 0f;
        m_State = MEDIAPLAYER_STATE.PLAYING;
    }

    public void Pause() { if (m_State == MEDIAPLAYER_STATE.PLAYING) m_State = MEDIAPLAYER_STATE.PAUSED; }

    public void Stop()
    {
        if (m_State == MEDIAPLAYER_STATE.NOT_READY || m_State == MEDIAPLAYER_STATE.ERROR) return;
        m_State = MEDIAPLAYER_STATE.STOPPED;
        m_PositionMs = 0f;
    }

    public void SeekTo(int iSeek)
    {
        if (m_State == MEDIAPLAYER_STATE.NOT_READY || m_State == MEDIAPLAYER_STATE.ERROR) return;
        m_PositionMs = Mathf.Clamp(iSeek, 0, m_DurationMs);
        if (m_State == MEDIAPLAYER_STATE.END && m_PositionMs < m_DurationMs) m_State = MEDIAPLAYER_STATE.PAUSED;
    }

    public void UnLoad()
    {
        m_State = MEDIAPLAYER_STATE.NOT_READY;
        m_PositionMs = 0f;
        m_DurationMs = 0;
        m_ReadyPending = false;
        m_FirstFrameShown = false;
        if (m_UnloadTextureType == UnloadTextureType.SetNull) m_Texture = null;
    }

    private void Update()
    {
        if (m_ReadyPending)
        {
            m_ReadyPending = false;
            m_State = MEDIAPLAYER_STATE.READY;
            if (OnReady != null) OnReady();
            if (m_bAutoPlay && m_State == MEDIAPLAYER_STATE.READY) Play();
            return;
        }
        if (m_State != MEDIAPLAYER_STATE.PLAYING) return;
        if (!m_FirstFrameShown)
        {
            m_FirstFrameShown = true;
            if (OnVideoFirstFrameReady != null) OnVideoFirstFrameReady();
        }
        m_PositionMs += Time.deltaTime * 1000f;
        if (m_PositionMs < m_DurationMs) return;
        if (m_bLoop) { m_PositionMs %= Mathf.Max(1, m_DurationMs); return; }
        m_PositionMs = m_DurationMs;
        m_State = MEDIAPLAYER_STATE.END;
        if (OnEnd != null) OnEnd();
    }

    private static string LocalPath(string name)
    {
        if (string.IsNullOrEmpty(name)) return "";
        if (name.StartsWith("http://") || name.StartsWith("https://")) return null;
        if (name.StartsWith("file://")) return new Uri(name).LocalPath;
        return Path.IsPathRooted(name) ? name : Path.Combine(Application.streamingAssetsPath, name);
    }

    /// <summary>The duration in the movie header ('mvhd' box) of an MP4/MOV file, or 0 when there is none.</summary>
    private static int Mp4DurationMs(string path)
    {
        byte[] b = File.ReadAllBytes(path);
        for (int i = 4; i + 32 <= b.Length; i++)
        {
            if (b[i] != 'm' || b[i + 1] != 'v' || b[i + 2] != 'h' || b[i + 3] != 'd') continue;
            bool v1 = b[i + 4] == 1;
            int p = i + 8 + (v1 ? 16 : 8);
            long scale = BE(b, p, 4);
            long duration = BE(b, p + 4, v1 ? 8 : 4);
            return scale > 0 ? (int)(duration * 1000 / scale) : 0;
        }
        return 0;
    }

    private static long BE(byte[] b, int p, int n)
    {
        long v = 0;
        for (int k = 0; k < n && p + k < b.Length; k++) v = (v << 8) | b[p + k];
        return v;
    }
}
