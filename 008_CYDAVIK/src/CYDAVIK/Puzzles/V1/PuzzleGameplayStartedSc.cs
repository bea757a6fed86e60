/*
 * Command object that carries a GameController and Board for its handler.
 */
using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.Puzzles.V1
{
	public class PuzzleGameplayStartedSc : SynapseCommand
	{
		public GameController gameController;
		public Board board;
	}
}
