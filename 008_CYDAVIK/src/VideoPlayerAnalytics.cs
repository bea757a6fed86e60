/*
 * Turns video playback milestones into analytics events. The start, complete and close methods go
 * through SendAnalytics, which builds a parameter dictionary and logs a built-in event. The
 * play-all methods log custom events as colon-separated strings made from category, order and cid.
 * The class keeps no state between calls.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using CYDAVIK.Analytics.V1;
using UnityEngine;

public class VideoPlayerAnalytics {
    public VideoPlayerAnalytics() {}

    public void SendAnalyticsVideoStart(string p_videoName, string p_videoLocation, string p_cid, string p_videoCategory="") {
        SendAnalytics(AnalyticsEventTypeEnum.VIDEO_START, p_videoName, p_videoLocation, p_videoCategory, p_cid); 
    }

    public void SendAnalyticsVideoComplete(string p_videoName, string p_videoLocation, string p_cid, string p_videoCategory = "") {
        SendAnalytics(AnalyticsEventTypeEnum.VIDEO_COMPLETE, p_videoName, p_videoLocation, p_videoCategory, p_cid); 
    }

    public void SendAnalyticsVideoClose(string p_videoName, string p_videoLocation, string p_cid, string p_videoCategory, string p_progress) {
        SendAnalytics(AnalyticsEventTypeEnum.VIDEO_CLOSE, p_videoName, p_videoLocation, p_videoCategory, p_cid, p_progress); 
    }

    /// <summary>
    /// Name, location and cid are always added; category is added only when non-empty, and progress
    /// only for close events with a non-empty value. Each key is added at most once, so
    /// Dictionary.Add never sees a duplicate.
    /// </summary>
    void SendAnalytics(AnalyticsEventTypeEnum eventType,string p_videoName, string p_videoLocation, string p_videoCategory, string p_cid, string p_progress = "") {
        Dictionary<string, string> analyticsParams = new Dictionary<string, string> ();
        analyticsParams.Add ("videoName", p_videoName);
        analyticsParams.Add ("videoLocation", p_videoLocation);
        if(!string.IsNullOrEmpty(p_videoCategory))
            analyticsParams.Add ("videoCategory", p_videoCategory);
        analyticsParams.Add ("cid", p_cid);
        if (!string.IsNullOrEmpty (p_progress) && eventType == AnalyticsEventTypeEnum.VIDEO_CLOSE) {
            analyticsParams.Add ("progress", p_progress);
        }
        AnalyticsReceiver.instance.LogEvent (new BuiltInAnalyticsEvent(eventType,analyticsParams));
    }

    public void SendPlayAllVideosPlaylistStart(string category, string cid, string order) {
        AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@movieTheater:playAll:" + category + ":playlistStart"));
        AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@movieTheater:playAll:" + category + ":continueStart:" + order + ":" + cid));
        return;
    }

    public void SendPlayAllVideoContinueStart(string category, string cid, string order) {
        AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@movieTheater:playAll:" + category + ":continueStart:" + order + ":" + cid));
        return;
    }

    public void SendPlayAllVideosContinueComplete(string category, string cid, string order) {
        AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@movieTheater:playAll:" + category + ":continueComplete:"+order+":" + cid));
        return;
    }

    /// <summary>
    /// Logs the last item's continueComplete, then the playlist end event.
    /// </summary>
    public void SendPlayAllVideosPlaylistEnd(string category, string cid, string order) {
        AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@movieTheater:playAll:" + category + ":continueComplete:"+order+":" + cid));
        AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@movieTheater:playAll:" + category + ":playlistConplete"));
        return;
    }
}
