/*
 * Moves the FactPlayer back one fact, wrapping around at the start.
 */
using UnityEngine;

[ButtonHandlerClass("PreviousFactButton")]
public class PreviousFactButtonHandler: ButtonHandler
{
	public override void OnButtonClicked(GameObject sender)
	{
		FactPlayer.instance.GoToFact(false);
	}
}
