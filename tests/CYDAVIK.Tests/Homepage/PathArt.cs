namespace CYDAVIK.Tests.Homepage
{
    /// <summary>Sound for the learning path's tests (their input).</summary>
    static class PathArt
    {
        /// <summary>A one-second 8-bit WAV whose bytes are all below 0x80 (the server stand-in answers text).</summary>
        public static string Wav() => "RIFF" + "\u0064\u001F\0\0" + "WAVEfmt " + "\u0010\0\0\0" + "\u0001\0\u0001\0" + "\u0040\u001F\0\0" + "\u0040\u001F\0\0"
            + "\u0001\0\u0008\0" + "data" + "\u0040\u001F\0\0" + new string('@', 8000);
    }
}
