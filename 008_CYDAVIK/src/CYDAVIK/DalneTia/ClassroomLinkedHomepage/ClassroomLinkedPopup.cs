/*
 * Drives a popup that starts hidden, is shown by Enable and is hidden again by its close button.
 * Its confirm button opens the age gate. Only when the gate calls back does it request navigation
 * to the subscription page for the current market.
 */
using System.Collections.Generic;
using CYDAVIK.DalneTia.Popups;
using CYDAVIK.Assets.V2;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.Pages.V1;
using UnityEngine;

namespace CYDAVIK.DalneTia.ClassroomLinkedHomepage
{
	public class ClassroomLinkedPopup : BasePage
	{
		private const string CONFIRM_BUTTON = "ConfirmButton";
		private const string CLOSE_BUTTON = "CloseButton";
		
		public void Initialize(List<string> buttonParents)
		{
			// The object is hidden before its buttons are registered, so it stays out of view
			// until Enable is called.
			this.gameObject.SetActive(false);

			foreach (var parents in buttonParents)
			{
				AddHandlerToAndRegisterButtons(parents);
			}
		}
		
		public void Enable()
		{
			this.gameObject.SetActive(true);
		}
		
		protected override void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
		{
			switch (child.name)
			{
				case CONFIRM_BUTTON:
					pointerEventHandler.OnTapAction = OnConfirmButtonTap;
					break;
				case CLOSE_BUTTON:
					pointerEventHandler.OnTapAction = OnCloseButtonTap;
					break;
			}
		}

		private void OnConfirmButtonTap()
		{
			WindowsManager.instance.OpenAgeGate(OnEnabledAfterValidation);
		}

		private void OnEnabledAfterValidation()
		{
			Transmitter.instance.Send(new NavigationEventRequestedSC("SubscriptionPage" + MarketAndLanguage.GetMarketInfoString()));
		}

		private void OnCloseButtonTap()
		{
			this.gameObject.SetActive(false);
		}
	}
}
