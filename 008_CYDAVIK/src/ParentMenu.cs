/*
 * Guards two parent-menu actions with parent gates. OpenStorageManagement shows the swipe gate
 * and, on success, hides the left bar and fires the animator's Close trigger. LogOut shows the
 * code gate and, on success, sends a LogoutSC message.
 */
using UnityEngine;

using CYDAVIK.OfflineExperience;
using Constellation.Popups.V1;

using CYDAVIK.AppSession.V1;
using CYDAVIK.Core.Synapse.V1;

public class ParentMenu : MonoBehaviour 
{
	public void OpenStorageManagement()
	{
		PopUpUtils.OpenParentGateType(AppPopups.PARENTGATESWIPE, OnSwipeParentGateFinish);
	}
	
	public void LogOut()
	{
		PopUpUtils.OpenParentGateType(AppPopups.PARENTGATECODE, OnCodeParentGateFinish);
	}

	private void OnSwipeParentGateFinish(bool success)
	{
		if (success)
		{
			// FindObjectOfType searches the scene, so a LeftBarManager must exist when the swipe
			// gate succeeds.
			FindObjectOfType<LeftBarManager>().HideLeftBar();
			GetComponent<Animator>().SetTrigger("Close");
		}
	}
	
	private void OnCodeParentGateFinish(bool success)
	{
		if (success)
		{
			Transmitter.instance.Send<LogoutSC>(new LogoutSC());
		}
	}
}
