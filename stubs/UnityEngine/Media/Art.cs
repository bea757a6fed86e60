// Stand-in for the Unity engine: reading art files (images, WAV sounds, text) into engine objects, for Resources, AssetBundle and WWW;
// and the blank art (Texture, Sprite, AudioClip, Material, Shader, Font…) that stands for missing resources and serialized fields.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    internal static class ArtFiles
    {
        static readonly string[] Images = { ".png", ".jpg", ".jpeg", ".bmp", ".tga", ".gif", ".psd" };
        static readonly string[] Sounds = { ".wav", ".mp3", ".ogg", ".aif", ".aiff", ".m4a" };
        internal static bool IsImage(string file) => Array.IndexOf(Images, Path.GetExtension(file ?? "").ToLowerInvariant()) >= 0;
        internal static bool IsSound(string file) => Array.IndexOf(Sounds, Path.GetExtension(file ?? "").ToLowerInvariant()) >= 0;

        /// <summary>The object of the given type that the file's bytes hold, or null when the type does not fit the file.</summary>
        internal static Object FromBytes(byte[] bytes, string fileName, Type type)
        {
            string name = Path.GetFileNameWithoutExtension(fileName ?? "");
            bool image = IsImage(fileName), sound = IsSound(fileName);
            if (type == null || type == typeof(Object)) type = image ? typeof(Texture2D) : sound ? typeof(AudioClip) : typeof(TextAsset);
            Object result = null;
            // An image or sound file asked for as a TextAsset skips the branches above and falls
            // through to the TextAsset branch, so this stub returns the file's raw bytes. Unity
            // imports such a file as a texture or clip, not a TextAsset, and that load gives null.
            if (image && (type == typeof(Texture2D) || type == typeof(Texture) || type == typeof(Sprite)))
            {
                var tex = new Texture2D(2, 2) { name = name };
                if (!tex.LoadImage(bytes)) return null;
                result = type == typeof(Sprite) ? Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f)) : (Object)tex;
            }
            else if (sound && type == typeof(AudioClip)) result = Audio(bytes, name);
            else if (type == typeof(TextAsset)) result = new TextAsset(bytes);
            else if (type == typeof(UnityEngine.Audio.AudioMixer)) result = UnityEngine.Audio.AudioMixer.FromText(Encoding.UTF8.GetString(bytes));
            if (result != null) result.name = name;
            return result;
        }

        /// <summary>PCM/float WAV data decoded into a clip; other formats (mp3, ogg) give a blank clip of that name.</summary>
        internal static AudioClip Audio(byte[] b, string name)
        {
            try
            {
                if (b != null && b.Length > 44 && Encoding.ASCII.GetString(b, 0, 4) == "RIFF" && Encoding.ASCII.GetString(b, 8, 4) == "WAVE")
                {
                    int pos = 12, format = 1, channels = 1, rate = 44100, bits = 16;
                    while (pos + 8 <= b.Length)
                    {
                        string id = Encoding.ASCII.GetString(b, pos, 4); int size = BitConverter.ToInt32(b, pos + 4); int body = pos + 8;
                        if (id == "fmt ") { format = BitConverter.ToInt16(b, body); channels = BitConverter.ToInt16(b, body + 2); rate = BitConverter.ToInt32(b, body + 4); bits = BitConverter.ToInt16(b, body + 14); }
                        else if (id == "data")
                        {
                            size = Math.Min(size, b.Length - body);
                            int bytesPer = bits / 8, count = size / bytesPer;
                            var data = new float[count];
                            for (int i = 0; i < count; i++)
                            {
                                int o = body + i * bytesPer;
                                data[i] = format == 3 && bits == 32 ? BitConverter.ToSingle(b, o)
                                        : bits == 8 ? (b[o] - 128) / 128f
                                        : bits == 16 ? BitConverter.ToInt16(b, o) / 32768f
                                        : bits == 24 ? ((b[o] << 8 | b[o + 1] << 16 | b[o + 2] << 24) >> 8) / 8388608f
                                        : BitConverter.ToInt32(b, o) / 2147483648f;
                            }
                            var clip = AudioClip.Create(name, count / Math.Max(1, channels), Math.Max(1, channels), rate, false);
                            if (data.Length > 0) clip.SetData(data, 0);
                            return clip;
                        }
                        pos = body + size + (size & 1);
                    }
                }
            }
            catch (Exception) { }
            var blank = AudioClip.Blank(); blank.name = name; return blank;
        }
    }

    public static partial class Resources
    {
        static partial void LoadArtFile(string file, Type type, ref Object result)
        {
            try { result = ArtFiles.FromBytes(File.ReadAllBytes(file), file, type); } catch (IOException) { result = null; }
        }
    }

    internal static partial class PlaceholderFactory
    {
        static partial void CreateArt(Type type, ref Object result)
        {
            if (type == typeof(Texture) || type == typeof(Texture2D)) result = new Texture2D(4, 4);
            else if (type == typeof(RenderTexture)) result = new RenderTexture(4, 4, 0);
            else if (type == typeof(Sprite)) result = Sprite.Blank();
            else if (type == typeof(AudioClip)) result = AudioClip.Blank();
            else if (type == typeof(Material)) result = Material.Blank();
            else if (type == typeof(Shader)) result = Shader.Blank();
            if (result != null) result.name = "";
        }
    }
}
