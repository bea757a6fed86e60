/*
 * Opens and closes specific app popups, either by sending OpenPopupSC commands through Transmitter
 * or by calling PopupManager.TryToClosePopup. The string parent-gate overload turns its text into
 * an enum value and passes it to the enum overload, which maps it to a prefab name. The show and
 * hide helpers first hide the loading indicator. ForgotPasswordPrefabName picks a prefab by device
 * type.
 */
namespace Constellation.Popups.V1
{
    using CYDAVIK.DalneTia.Popups;
    using CYDAVIK.Core.Synapse.V1;
    using CYDAVIK.UI.V1;
    using Constellation.Popups.V1;
    using System;


    public static class PopUpUtils
    {
        internal static void OpenParentGateType(string parentGateType, Action<bool> ageGateCallback)
        {
            ParentGatePopUp.ParentGateType parentGateTypeSwipe = ParentGatePopUp.ParentGateType.PARENTGATESWIPE;
            // Upper-casing first lets a lowercase name such as "parentgatecode" match the enum
            // member. A null, empty or unknown string keeps the swipe gate.
            if (!string.IsNullOrEmpty(parentGateType) && Enum.IsDefined(typeof(ParentGatePopUp.ParentGateType), parentGateType.ToUpper()))
            {
                parentGateTypeSwipe = (ParentGatePopUp.ParentGateType)Enum.Parse(typeof(ParentGatePopUp.ParentGateType), parentGateType.ToUpper());
            }

            OpenParentGateType(parentGateTypeSwipe, ageGateCallback);
        }
        internal static void OpenParentGateType(ParentGatePopUp.ParentGateType parentGateType, Action<bool> ageGateCallback)
		{
            // The name stays empty if the type matches neither case below.
            string parentGatePopUp = string.Empty;

            switch (parentGateType)
            {
                case ParentGatePopUp.ParentGateType.PARENTGATECODE:
                    parentGatePopUp = AppPopups.PARENTGATECODE;
                    break;
                case ParentGatePopUp.ParentGateType.PARENTGATESWIPE:
                    parentGatePopUp = AppPopups.PARENTGATESWIPE;
                    break;
            }

            var popUpArgs = new ParentGatePopUp.ParentGatePopUpArgs();
            // The caller's callback is subscribed to the args' completion event, so the popup
            // reports its result through it.
            popUpArgs.OnParentGateComplete += ageGateCallback;
            Transmitter.instance.Send(new OpenPopupSC(parentGatePopUp, popUpArgs));
        }

        public static string ForgotPasswordPrefabName
        {
            get
            {
                switch (CYDAVIK.Core.V1.Settings.QualityManager.GetDeviceType())
                {
                    case CYDAVIK.Core.V1.Settings.HandheldType.PHONE:
                        return AppPopups.FORGOTPASSWORD_PHONE;
                    case CYDAVIK.Core.V1.Settings.HandheldType.TABLET:
                    case CYDAVIK.Core.V1.Settings.HandheldType.OTHER:
                        return AppPopups.FORGOTPASSWORD_TABLET;
                }
                // A device type outside the three listed cases yields an empty name.
                return string.Empty;
            }
        }

        internal static void ShowOfflinePopup(Action<bool> inButtonCallback)
        {
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
            // Only the button callback is supplied; the other three arguments are null.
            GenericSingleButtonPopUp.GenericSingleButtonPopUpArgs popupArgs = new GenericSingleButtonPopUp.GenericSingleButtonPopUpArgs(inButtonCallback, null, null, null);
            Transmitter.instance.Send(new OpenPopupSC(AppPopups.OFFLINEPOPUP, popupArgs));
        }

        internal static void HideOfflinePopup()
        {
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
            PopupManager.Instance.TryToClosePopup(AppPopups.OFFLINEPOPUP);
        }

        internal static void HideSubscriptionEndPopUp()
        {
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
            PopupManager.Instance.TryToClosePopup(AppPopups.SUBSCRIPTIONEXPIREDPOPUP);
        }

        internal static void ShowSubscriptionExpiredPopUp(Action<bool> onSubscriptionExpiredPopUpClosed)
        {
            // Opens the membership verification popup rather than SUBSCRIPTIONEXPIREDPOPUP, and
            // hooks the callback to its verification-complete event.
            var popUpArgs = new MembershipVerificationPopUp.MembershipVerificationPopupArgs();
            popUpArgs.OnMembershipVerificationComplete += onSubscriptionExpiredPopUpClosed;
            Transmitter.instance.Send(new OpenPopupSC(AppPopups.MEMBERSHIPVERIFICATIONPOPUP, popUpArgs));
        }
    }
}
