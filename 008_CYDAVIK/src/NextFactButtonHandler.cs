/*
 * Moves the FactPlayer to the next fact.
 */
using UnityEngine;

[ButtonHandlerClass("NextFactButton")]
public class NextFactButtonHandler: ButtonHandler
{
	public override void OnButtonClicked(GameObject sender)
	{
		FactPlayer.instance.GoToFact(true);
	}
}
