/*
 * Sends fact player close clicks to FactPlayer.
 */
using UnityEngine;

[ButtonHandlerClass("CloseButton")]
public class FactPlayerCloseButtonHandler: ButtonHandler
{
	public override void OnButtonClicked(GameObject sender)
	{
		FactPlayer.instance.OnFactPlayerCloseButtonClicked();
	}
}
