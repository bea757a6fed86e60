// Stand-in for UniWebView (v2 API) and its native plug-in calls: a web view device that loads URLs (about:blank, file:// and real HTTP),
// keeps its cookies, history, insets, user agent and visibility, and raises the load, message and key events on the player loop.
// A test delivers what the page would send through ReceiveMessage / ReceiveKeyCode, and reads the JavaScript the app ran in EvaluatedJavaScript.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using UnityEngine;

public class UniWebViewEdgeInsets
{
    public int top, left, bottom, right;
    public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight) { top = aTop; left = aLeft; bottom = aBottom; right = aRight; }
}

/// <summary>A message the page sent by navigating to a "scheme://path?args" URL.</summary>
public struct UniWebViewMessage
{
    public string rawMessage { get; private set; }
    public UniWebViewMessage(string rawMessage) : this() { this.rawMessage = rawMessage; }
}

public static class UniWebViewHelper
{
    public static int screenScale { get { return 1; } }
    public static int screenWidth { get { return Screen.width / screenScale; } }
    public static int screenHeight { get { return Screen.height / screenScale; } }
}

public class UniWebView : MonoBehaviour
{
    public delegate void LoadBeginDelegate(UniWebView webView, string loadingUrl);
    public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
    public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);
    public delegate void ReceivedKeyCodeDelegate(UniWebView webView, int keyCode);

    public event LoadBeginDelegate OnLoadBegin;
    public event LoadCompleteDelegate OnLoadComplete;
    public event ReceivedMessageDelegate OnReceivedMessage;
    public event ReceivedKeyCodeDelegate OnReceivedKeyCode;

    static readonly HttpClient s_Http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

    [SerializeField] private string m_Url;
    private UniWebViewEdgeInsets m_Insets = new UniWebViewEdgeInsets(0, 0, 0, 0);
    private string m_CurrentUrl = "";
    private string m_UserAgent = "Mozilla/5.0 (Linux; Android 10) AppleWebKit/537.36 (KHTML, like Gecko) Mobile Safari/537.36";
    private bool m_Hidden = true;
    private int m_LoadId;
    private readonly List<string> m_History = new List<string>();

    public bool backButtonEnable = true;
    public int naturalOrientation;
    /// <summary>The frame the view covers: the screen less the insets, set by Resize.</summary>
    public Rect frame { get; private set; }
    /// <summary>Every script the app evaluated in the page, in order (stand-in only).</summary>
    public readonly List<string> EvaluatedJavaScript = new List<string>();

    public string url { get { return m_Url; } set { m_Url = value; } }
    public string currentUrl { get { return m_CurrentUrl; } }
    public string userAgent { get { return m_UserAgent; } }
    public UniWebViewEdgeInsets insets { get { return m_Insets; } set { m_Insets = value; Resize(); } }

    public void Load(string aUrl) { m_Url = aUrl; Load(); }
    public void Load() { Navigate(m_Url, true); }
    public void Reload() { Navigate(m_CurrentUrl, false); }

    public void Show(bool fade = false, UniWebViewTransitionEdge direction = UniWebViewTransitionEdge.None, float duration = 0.4f, Action finishAction = null)
    {
        m_Hidden = false;
        if (finishAction != null) finishAction();
    }

    public void Hide(bool fade = false, UniWebViewTransitionEdge direction = UniWebViewTransitionEdge.None, float duration = 0.4f, Action finishAction = null)
    {
        m_Hidden = true;
        if (finishAction != null) finishAction();
    }

    public bool IsHidden() { return m_Hidden; }

    public void Resize() { frame = new Rect(m_Insets.left, m_Insets.bottom, Screen.width - m_Insets.left - m_Insets.right, Screen.height - m_Insets.top - m_Insets.bottom); }

    public bool CanGoBack() { return m_History.Count > 1; }

    public void GoBack()
    {
        if (!CanGoBack()) return;
        m_History.RemoveAt(m_History.Count - 1);
        Navigate(m_History[m_History.Count - 1], false);
    }

    public void CleanHistory()
    {
        m_History.Clear();
        if (!string.IsNullOrEmpty(m_CurrentUrl)) m_History.Add(m_CurrentUrl);
    }

    public void CleanCache() { }

    /// <summary>Removes the cookie named key from every domain, or all cookies when key is null.</summary>
    public virtual void CleanCookie(string key = null) { UniWebViewPlugin.CleanCookie(key); }

    public virtual void SetUserAgent(string value) { m_UserAgent = value; }

    public void SetNaturalOrientation(int orientation) { naturalOrientation = orientation; }

    public void EvaluatingJavaScript(string javaScript) { EvaluatedJavaScript.Add(javaScript); }

    /// <summary>Stand-in only: the page sends a message (e.g. "unity://appcall?..."); it reaches OnReceivedMessage on the next frame.</summary>
    public void ReceiveMessage(string rawMessage)
    {
        EngineLoop.Post(() => { if (this != null && OnReceivedMessage != null) OnReceivedMessage(this, new UniWebViewMessage(rawMessage)); });
    }

    /// <summary>Stand-in only: a key pressed while the view has focus (Android key codes); reaches OnReceivedKeyCode on the next frame.</summary>
    public void ReceiveKeyCode(int keyCode)
    {
        EngineLoop.Post(() => { if (this != null && OnReceivedKeyCode != null) OnReceivedKeyCode(this, keyCode); });
    }

    private void Navigate(string target, bool addToHistory)
    {
        int id = ++m_LoadId;
        UniWebViewPlugin.SetLoading(name, true);
        EngineLoop.Post(() =>
        {
            if (this == null || id != m_LoadId) return;
            m_CurrentUrl = target ?? "";
            if (addToHistory && (m_History.Count == 0 || m_History[m_History.Count - 1] != m_CurrentUrl)) m_History.Add(m_CurrentUrl);
            if (OnLoadBegin != null) OnLoadBegin(this, m_CurrentUrl);
            Fetch(m_CurrentUrl, (ok, error) =>
            {
                if (this == null || id != m_LoadId) return;
                UniWebViewPlugin.SetLoading(name, false);
                if (OnLoadComplete != null) OnLoadComplete(this, ok, error);
            });
        });
    }

    /// <summary>Fetches the page; the result comes back on the player loop. HTTP sends and stores the plug-in's cookies.</summary>
    private void Fetch(string target, Action<bool, string> done)
    {
        if (target == "about:blank") { done(true, null); return; }
        Uri uri;
        if (!Uri.TryCreate(target, UriKind.Absolute, out uri)) { done(false, "unsupported URL: " + target); return; }
        if (uri.IsFile)
        {
            bool exists = File.Exists(uri.LocalPath);
            done(exists, exists ? null : "The requested file was not found: " + uri.LocalPath);
            return;
        }
        if (uri.Scheme != "http" && uri.Scheme != "https") { done(false, "unsupported URL: " + target); return; }
        var request = new HttpRequestMessage(HttpMethod.Get, uri);
        request.Headers.TryAddWithoutValidation("User-Agent", m_UserAgent);
        string cookies = UniWebViewPlugin.GetCookie(uri.Host);
        if (!string.IsNullOrEmpty(cookies)) request.Headers.TryAddWithoutValidation("Cookie", cookies);
        s_Http.SendAsync(request).ContinueWith(t =>
        {
            bool ok = false; string error; IEnumerable<string> setCookies = null;
            if (t.IsFaulted || t.IsCanceled) error = t.IsCanceled ? "The request timed out." : t.Exception.GetBaseException().Message;
            else
            {
                ok = t.Result.IsSuccessStatusCode;
                error = ok ? null : (int)t.Result.StatusCode + " " + t.Result.ReasonPhrase;
                t.Result.Headers.TryGetValues("Set-Cookie", out setCookies);
                t.Result.Dispose();
            }
            EngineLoop.Post(() =>
            {
                if (setCookies != null) foreach (string c in setCookies) UniWebViewPlugin.SetCookie(uri.Host, c);
                done(ok, error);
            });
        });
    }
}

/// <summary>The native side of the web view: its cookie store, the URL list the app writes, and which views are loading.</summary>
public static class UniWebViewPlugin
{
    class Cookie { public string domain, name, value; }

    static readonly List<Cookie> s_Cookies = new List<Cookie>();
    static readonly HashSet<string> s_Loading = new HashSet<string>();
    /// <summary>The URLs written with InitList / AddToList.</summary>
    public static readonly List<string> List = new List<string>();

    static UniWebViewPlugin() { EngineLoop.Resetting += () => { s_Cookies.Clear(); s_Loading.Clear(); List.Clear(); }; }

    /// <summary>Stores a Set-Cookie string ("name=value; domain=...; path=/"); without a domain attribute it belongs to the URL's host.</summary>
    public static void SetCookie(string url, string cookie)
    {
        if (string.IsNullOrEmpty(cookie)) return;
        string[] parts = cookie.Split(';');
        int eq = parts[0].IndexOf('=');
        if (eq <= 0) return;
        var c = new Cookie { name = parts[0].Substring(0, eq).Trim(), value = parts[0].Substring(eq + 1).Trim(), domain = Host(url) };
        for (int i = 1; i < parts.Length; i++)
        {
            string[] attr = parts[i].Split(new[] { '=' }, 2);
            if (attr.Length == 2 && attr[0].Trim().Equals("domain", StringComparison.OrdinalIgnoreCase)) c.domain = Host(attr[1]);
        }
        s_Cookies.RemoveAll(o => o.name == c.name && o.domain == c.domain);
        s_Cookies.Add(c);
    }

    /// <summary>"name=value; name2=value2" for the cookies the domain (or URL) would receive.</summary>
    public static string GetCookie(string domain)
    {
        string host = Host(domain);
        var pairs = new List<string>();
        foreach (var c in s_Cookies)
            if (host == c.domain || host.EndsWith("." + c.domain)) pairs.Add(c.name + "=" + c.value);
        return string.Join("; ", pairs);
    }

    internal static void CleanCookie(string key) { s_Cookies.RemoveAll(c => key == null || c.name == key); }

    public static void InitList() { List.Clear(); }
    public static void AddToList(string key) { List.Add(key); }

    public static bool IsLoading(string name) { return s_Loading.Contains(name); }
    internal static void SetLoading(string name, bool loading) { if (loading) s_Loading.Add(name); else s_Loading.Remove(name); }

    static string Host(string s)
    {
        s = (s ?? "").Trim().ToLowerInvariant();
        int scheme = s.IndexOf("://", StringComparison.Ordinal);
        if (scheme >= 0) s = s.Substring(scheme + 3);
        int cut = s.IndexOfAny(new[] { '/', ':', '?' });
        if (cut >= 0) s = s.Substring(0, cut);
        return s.TrimStart('.');
    }
}
