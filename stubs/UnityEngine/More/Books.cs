// Stand-in for the Unity engine: a streamed AudioClip asked of a WWW before its download ends (the book player's narration),
// which gets its sound once the download is done, as Unity's streaming clip does.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public sealed partial class AudioClip
    {
        internal void TakeSoundOf(AudioClip other)
        {
            m_Data = other.m_Data; m_Samples = other.m_Samples; m_Channels = other.m_Channels; m_Frequency = other.m_Frequency;
        }
    }

    public partial class WWW
    {
        readonly List<AudioClip> m_StreamedClips = new List<AudioClip>();
        bool m_StreamedClipsFilled;

        AudioClip StreamedClip()
        {
            lock (m_StreamedClips)
            {
                if (m_StreamedClipsFilled) return ArtFiles.Audio(m_Bytes, Path.GetFileNameWithoutExtension(url ?? ""));
                var clip = AudioClip.Create(Path.GetFileNameWithoutExtension(url ?? ""), 0, 1, 44100, true);
                m_StreamedClips.Add(clip);
                return clip;
            }
        }

        /// <summary>Called when the download ends, before it counts as done.</summary>
        void FillStreamedClips()
        {
            lock (m_StreamedClips)
            {
                m_StreamedClipsFilled = true;
                foreach (AudioClip clip in m_StreamedClips)
                    clip.TakeSoundOf(ArtFiles.Audio(m_Bytes, clip.name));
            }
        }
    }
}
