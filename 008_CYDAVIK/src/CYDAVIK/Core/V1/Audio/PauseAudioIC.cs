/*
 * Input command for pausing a sound by id, sent by AudioPlayerController.PauseAudio; Execute
 * returns an empty list of output commands.
 */
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Audio
{
	public class PauseAudioIC : InputCommand
	{
		public PauseAudioIC(string uniqueId)
		{
			
		}
		
		protected override List<OutputCommand> Execute(Model model)
		{
			var result = new List<OutputCommand>();

			return result;
		}
	}
}
