/*
 * Sends puzzles button clicks to the animal page manager.
 */
using UnityEngine;

[ButtonHandlerClass("AnimalPuzzlesButton")]
public class PuzzlesButtonHandler : ButtonHandler
{
	public override void OnButtonClicked(GameObject sender)
	{
		AnimalPageManager.instance.OnPuzzlesButtonClick();
	}
}
