using System;
using System.IO;
using UnityEngine;


namespace CYDAVIK.Core.V1.DeviceUtils.SoundRecorder
{
	public class WavSaver
	{
		private const int BIT_DEPTH = 16;
		private const int INT_SCALE = 32767; // 2^(16 - 1) - 1, maximum a Int16 can be
		
		private const int LOW_BYTE_MASK = 255; // 2^8-1, allows for masking the lower 8 bits of an integer
		private const int HIGH_BYTE_SHIFT = 8; // used to shift the upper bits down for writing to file
		
		private const int SUBCHUNK_1_LENGTH = 16; // for uncompressed PCM wav
		private const int BYTES_PER_SAMPLE = 2; // how many bytes a sample fits in (BIT_DEPTH / 8), used in header
		private const int HEADER_SIZE = 44; // Placeholder bytes at the beginning of a filestream to be overwritten by WriteHeader()
		private const ushort ONE = 1; // Holy hell, it needs to be 1.

		public WavSaver ()
		{
		}

		public static bool SaveWav(string path, AudioClip clip)
		{
			bool success = true;
			// Extension check is case-insensitive; ".WAV" is kept as given.
			if(!path.ToLower().EndsWith(".wav"))
			{
				path += ".wav";
			}

			path = CheckPath(path);

			using (FileStream wavStream = CreateWavStream(path))
			{
				if(wavStream != null)
				{
					// Data must be written before the header: WriteWavHeader seeks back to offset
					// 0 and reads wavStream.Length, which is only final once all samples are in.
					WriteClipData(wavStream, clip);
					WriteWavHeader(wavStream, clip);
				}
				else
				{
					success = false;
				}
			}

			return success;
		}

		private static string CheckPath(string path)
		{
			// Every path, including reads and deletes, resolves under persistentDataPath and
			// creates the folder, so Delete and GetByteData also create directories.
			string realPath = Path.Combine(Application.persistentDataPath, path);
			Directory.CreateDirectory (Path.GetDirectoryName (realPath));
			return realPath;
		}

		private static FileStream CreateWavStream(string path)
		{
			FileStream wavStream = new FileStream(path, FileMode.Create);
			if(wavStream != null)
			{
				byte emptyByte = new byte();
				for(int i = 0; i < HEADER_SIZE; i++) // preparing the header
				{
					wavStream.WriteByte(emptyByte);
				}
			}
			return wavStream;
		}

		public static byte[] GetByteData(string path)
		{
			if(!path.ToLower().EndsWith(".wav"))
			{
				path += ".wav";
			}

			path = CheckPath(path);

			return File.ReadAllBytes(path);
		}

		public static void Delete(string path)
		{
			if(!path.ToLower().EndsWith(".wav"))
			{
				path += ".wav";
			}
			
			path = CheckPath(path);

			File.Delete(path);
		}

		public static byte[] GetByteData(AudioClip clip)
		{
			int sampleCount = clip.samples * clip.channels;
			// clip.samples counts frames per channel, so it is multiplied by the channel count to
			// cover all interleaved samples, 2 bytes per sample.
			int dataLength = sampleCount * BYTES_PER_SAMPLE;
			
			float[] clipSamples = new float[sampleCount]; // get data from the AudioClip
			clip.GetData(clipSamples, 0);
			
			byte[] bytes = new byte[dataLength]; // create byte array
			
			int rescaledSample;
			for(int i = 0; i < sampleCount; i ++)
			{
				// Floats in -1..1 scale to -32767..32767; for example 0.5 gives 16383, stored low
				// byte first as 0xFF then 0x3F (little-endian PCM).
				rescaledSample = (int)(clipSamples[i] * INT_SCALE); // rescale the float to an int
				bytes[i*2] = (byte) (rescaledSample & LOW_BYTE_MASK);// mask the int; only need the bits that fit in the current byte
				// Shifting a negative int keeps the sign bits, so the cast keeps the correct
				// two's-complement high byte; samples outside -1..1 wrap instead of clipping.
				bytes[i*2 + 1] = (byte) (rescaledSample >> HIGH_BYTE_SHIFT); // shift higher bits to lower index
			}

			return bytes;
		}
		
		static void WriteClipData(FileStream wavStream, AudioClip clip)
		{
			byte [] bytes = GetByteData (clip);
			// write the data to the file
			wavStream.Write(bytes, 0, bytes.Length);
		}

		static void WriteWavHeader(FileStream wavStream, AudioClip clip)
		{
			// set all the variables needed for the header
			int frequency = clip.frequency;
			int channelCount = clip.channels;
			int sampleCount = clip.samples;

			wavStream.Seek(0, SeekOrigin.Begin);
			
			byte[] riff = System.Text.Encoding.UTF8.GetBytes("RIFF");
			wavStream.Write(riff, 0, 4);
			
			// Header is written last, after the samples, so RIFF size can be taken from the stream
			// length; the 44 placeholder bytes reserved by CreateWavStream make Length - 8 equal
			// the whole file minus the RIFF id and size fields.
			byte[] chunkSize = BitConverter.GetBytes(wavStream.Length - 8);
			wavStream.Write(chunkSize, 0, 4);
			
			byte[] wave = System.Text.Encoding.UTF8.GetBytes("WAVE");
			wavStream.Write(wave, 0, 4);
			
			byte[] fmt = System.Text.Encoding.UTF8.GetBytes("fmt ");
			wavStream.Write(fmt, 0, 4);
			
			byte[] subChunk1 = BitConverter.GetBytes(SUBCHUNK_1_LENGTH);
			wavStream.Write(subChunk1, 0, 4);
			
			byte[] audioFormat = BitConverter.GetBytes(ONE);
			wavStream.Write(audioFormat, 0, 2);
			
			// GetBytes of an int yields 4 bytes; only the low 2 are written, as the field is
			// 16-bit.
			byte[] numChannels = BitConverter.GetBytes(channelCount);
			wavStream.Write(numChannels, 0, 2);
			
			byte[] sampleRate = BitConverter.GetBytes(frequency);
			wavStream.Write(sampleRate, 0, 4);
			
			// Bytes per second, for example 22400 Hz mono gives 22400 * 1 * 2 = 44800.
			byte[] byteRate = BitConverter.GetBytes(frequency * channelCount * BYTES_PER_SAMPLE); // sampleRate * bytesPerSample*number of channels, here 44100*2*2
			wavStream.Write(byteRate, 0, 4);
			
			ushort blockAlign = (ushort) (channelCount * BYTES_PER_SAMPLE);
			wavStream.Write(BitConverter.GetBytes(blockAlign), 0, 2);
			
			ushort bps = BIT_DEPTH;
			wavStream.Write(BitConverter.GetBytes(bps), 0, 2);
			
			byte[] datastring = System.Text.Encoding.UTF8.GetBytes("data");
			wavStream.Write(datastring, 0, 4);
			
			// Data size here uses samples * channels * 2, which matches the written data for any
			// channel count.
			byte[] subChunk2 = BitConverter.GetBytes(sampleCount * channelCount * BYTES_PER_SAMPLE);
			wavStream.Write(subChunk2, 0, 4);
		}
	}
}
