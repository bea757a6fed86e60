/*
 * Input command for adding a sound, evaluated through the MonoMVC facade by
 * AudioPlayerController.AddAudio; Execute returns an empty list of output commands.
 */
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Audio
{
	public class AddAudioIC : InputCommand
	{
		public AddAudioIC(Sound sound)
		{
			
		}
		
		protected override List<OutputCommand> Execute(Model model)
		{
			var result = new List<OutputCommand>();

			return result;
		}
	}
}
