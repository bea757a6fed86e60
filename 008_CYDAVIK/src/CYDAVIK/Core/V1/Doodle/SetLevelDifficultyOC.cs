/*
 * Output command that reports the chosen level difficulty, with an optional tick passed to the
 * base command.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	public class SetLevelDifficultyOC : OutputCommand
	{
		public SetLevelDifficultyOC()
		{
		}

		public SetLevelDifficultyOC(int levelDifficulty, int tick = 0) : base(tick)
		{
			this.levelDifficulty = levelDifficulty;
		}

		public int levelDifficulty { get; set; }
	}
}
