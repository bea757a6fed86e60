/*
 * Document type for the audio player, with a factory that only constructs a new instance.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Audio
{
	public class AudioPlayerDocument : Document
	{
		public static AudioPlayerDocument CreateWithoutSerialization()
		{
			var document = new AudioPlayerDocument();
			return document;
		}
	}
}
