/*
 * Describes the JSON for an animation video: game_result_id plus engine_info. engine_info nests
 * activity_info, which takes every field from VideoActivityInfo, and content_info, which holds an
 * activity id and a video path.
 */
using Newtonsoft.Json;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.Video.V1
{
    public class AnimationVideoPayload : Payload
    {
        [JsonProperty("game_result_id")]
        public long m_game;

        [JsonProperty("engine_info")]
        public AnimationVideoEngineInfo m_engineInfo;
    }

    public class AnimationVideoEngineInfo
    {
        [JsonProperty("activity_info")]
        public AnimationVideoActivityInfo m_activityInfo;
        [JsonProperty("content_info")]
        public AnimationVideoContentInfo m_contentInfo;
    }

    public class AnimationVideoActivityInfo : VideoActivityInfo
    {
    }

    public class AnimationVideoContentInfo
    {
        [JsonProperty("activity_id")]
        public int m_activityId;
        [JsonProperty("video_path")]
        public string m_videoPath;
    }
}
