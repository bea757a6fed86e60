/*
 * Model for the audio player: its factory creates one with a fresh AudioPlayerDocument as the
 * active document, and it recommends that document type.
 */
using System;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Audio
{
	public class AudioPlayerModel : Model
	{
		public static AudioPlayerModel Test_Create()
		{
			var model = new AudioPlayerModel();

			model.activeDocument = AudioPlayerDocument.CreateWithoutSerialization();
			return model;
		}
		
		public override Type GetRecomendedDocumentType()
		{
			return typeof(AudioPlayerDocument);
		}
	}
}
