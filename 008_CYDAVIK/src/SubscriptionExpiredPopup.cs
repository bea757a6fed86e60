/*
 * A single-button popup that ignores the native back-button command by overriding its handler with
 * an empty body. It also calls UpdateCopy before the base OpenPopup. The constants hold header and
 * message text with their keys for teacher and parent variants.
 */
using Constellation.Popups.V1;
using Constellation.Utils.V1;
using DG.Tweening;
using UnityEngine;

public class SubscriptionExpiredPopup : GenericSingleButtonPopUp
{
	private const string TEACHER_HEADER = "Save Your Tickets";
	private const string TEACHER_HEADER_KEY = "titleteachersmembershipverification";

	private const string TEACHER_MESSAGE = "It is time to save your Tickets! Click OK to add them to your DalneTia account now.";
	private const string TEACHER_MESSAGE_KEY = "instructionsteachermembershipverification";

	private const string PARENT_HEADER = "Membership Verification";
	private const string PARENT_HEADER_KEY = "titleparentsmembershipverification";

	private const string PARENT_MESSAGE = "Please go online so we can briefly verify your member status.";
	private const string PARENT_MESSAGE_KEY = "instructionsparentsmembershipverification";

	public override void HandleSC(NativeBackButtonPressedSC command)
	{
	}

	public override void OpenPopup()
	{
		UpdateCopy();
		base.OpenPopup();
	}

	private void UpdateCopy()
	{
	}
}
