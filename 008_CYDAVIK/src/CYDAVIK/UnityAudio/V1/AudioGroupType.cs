/*
 * Audio group names; BACKGROUND_AUDIO is zero and thus the default.
 */
using UnityEngine;

namespace CYDAVIK.UnityAudio.V1
{
    public enum AudioGroupType
    {
        BACKGROUND_AUDIO,
        CONTENT_AUDIO,
        EFFECT_AUDIO,
        ROLLOVER_AUDIO,
        VIDEO_AUDIO,
        MASTER
    }
}
