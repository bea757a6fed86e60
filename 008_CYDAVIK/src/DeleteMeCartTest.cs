/*
 * Button handlers that trigger each cart animation and log when the completion callback fires.
 */
using UnityEngine;

public class DeleteMeCartTest : MonoBehaviour {

	/// <summary>
	/// Must be assigned in the inspector, since the handlers call it without a null check.
	/// </summary>
	public CartAnimationController cartController;

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}


	public void Open()
	{
		Debug.Log("open clicked");
		cartController.OpenCart (animdone);
	}

	public void jiggle()
	{
		Debug.Log("jiggle clicked");
		cartController.UpdateCart (animdone);
	}

	public void Close()
	{
		Debug.Log("close clicked");
		cartController.CloseCart (animdone);
	
	}

	public void animdone()
	{
		Debug.Log("called back origin");
	}
}
