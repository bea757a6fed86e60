using UnityEngine;

/// <summary>
/// Binds to buttons named ZooMapButton.
/// </summary>
[ButtonHandlerClass("ZooMapButton")]
public class ZooMapButtonHandler : ButtonHandler
{
	public override void OnButtonClicked(GameObject sender)
	{
		AnimalPageManager.instance.OnZooMapButtonClick();
	}
}
