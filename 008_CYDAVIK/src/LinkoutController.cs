using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Deeplink.V1;
using Constellation.Popups.V1;
using System;

/// <summary>
/// Use this class when the game needs an optional click for any
/// outbound links to leave the app. This is especially useful in
/// our assets that have external links to hidden ports during stage
/// as well as to give our users the option to decide whether they
/// want to open a link or not.
/// </summary>
public static class LinkoutController
{
	/// <summary>
	/// Sends the original deep link message with Synapse with the option of
	/// using parent gate if the url is not a scheme the user can handle.
	/// </summary>
	/// <param name="inParentGateType">Parameter the type of parengate to use (if any)</param>
	/// <param name="deepLink">Parameter for the deep link url</param>
	/// <param name="message">Optional parameter for the deep link message</param>
	/// <param name="inCallback">Optional param for completion callback</param>
	public static void SendDeepLinkMessageWithParentGate(ParentGatePopUp.ParentGateType inParentGateType, string deepLink, DeeplinkMessage message = null, Action<bool> inCallback = null)
	{
		// Schemes the messenger handles are pushed straight through with no parent gate, and the
		// callback always reports true.
		if (DeepLinkMessenger.IsUrlSchemeHandled(deepLink))
		{
			DeepLinkMessenger.SerializeAndPushMessage(deepLink, message);
			if (inCallback != null)
			{
				inCallback(true);
			}
			return;
		}

		// Other links open the store page only after the gate passes; the callback gets the gate
		// result either way.
		PopUpUtils.OpenParentGateType(inParentGateType, (bool success) =>
			{
				OpenMarketPage(success, deepLink, inCallback);
			}
		);
	}

	private static void OpenMarketPage(bool success, string deepLink, Action<bool> inCallback)
	{
		if (success)
		{
			DeepLinkMessenger.OpenMarketPage(deepLink);
		}
		if (inCallback != null)
		{
			inCallback(success);
		}
	}

	/// <summary>
	/// Use this method with our parent gate code or parent gate swipe.
	/// ex. online activites, video links, etc.
	/// </summary>
	public static void OpenExternalUrlWithParentGate(ParentGatePopUp.ParentGateType inParentGateType, string inURL, Action<bool> inCallback = null)
	{
		// A null or empty URL returns without opening a gate, so the callback is never invoked in
		// that case.
		if (string.IsNullOrEmpty(inURL))
		{
            UnityEngine.Debug.Log("LinkoutController: OpenExternalUrlWithParentGate: Null/empty url.");
			return;
		}

		PopUpUtils.OpenParentGateType(inParentGateType, (bool x) =>
		{
			OpenExternalURL(x, inURL, inCallback);
		});
	}

	/// <summary>
	/// The callback fires after the URL is opened, and also on failure with false.
	/// </summary>
	private static void OpenExternalURL(bool inSuccess, string inURL, Action<bool> inCallback)
	{
		if (inSuccess)
		{
			UnityEngine.Application.OpenURL(inURL);
		}

		if (inCallback != null)
		{
			inCallback(inSuccess);
		}
	}
}
