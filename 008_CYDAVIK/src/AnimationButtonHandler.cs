/*
 * Logs the click and forwards it to the animal page manager's animation action.
 */
using UnityEngine;

[ButtonHandlerClass("AnimalAnimationButton")]
public class AnimationButtonHandler : ButtonHandler
{
	public override void OnButtonClicked(GameObject sender)
	{
		Debug.Log("onAnimationButtonClicked");
		AnimalPageManager.instance.OnAnimationButtonClick();
	}
}
