/*
 * Holds the user on an expired-time screen until the server confirms a parent password, then opens
 * either the extend-time popup or the disable-time-limit confirmation popup. InitAndShowWidow
 * finds the outline, the error label, the footer blocker and the password field inside the prefab
 * before the base window is shown. Typing in the field shows or hides the blocker. Update recolors
 * the outline every frame from the error label and the field's focus. The popup closes itself on a
 * time-limit reset command or when either follow-up popup registers as open, and the native back
 * button does nothing.
 */
using CYDAVIK.DalneTia.Models.Parent;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.Utils.V2;
using CYDAVIK.WebServices.V1;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.DalneTia.Popups
{
  public class UserTimeLimitExpiredPopup : ELAWindow
  {
    public UserTimeLimitExpiredPopup() : base()
    {
    }

    public const string ADDITIONAL_CONTENT_NAME = "Popups/UserTimeLimitExpiredPopupAdditionalContent";

    // Simple text that appears if the user has the incorrect password.
    const string ERROR_TEXT_OBJECT_NAME = "ErrorText";
    // Input field for the password.
    const string PASSWORD_INPUT_OBJECT_NAME = "PasswordInputField";
    // Blocker to keep the buttons from being clicked if the input field is empty.
    const string BLOCKER_OBJECT_NAME = "Content/UIPanel/Footer/Blocker";
    // Outline around the input field.
    const string INPUTFIELD_OUTLINE_OBJECT_NAME = "Outline";

    // Hexadecimal color of inputFieldOutline if passwords don't match.
    string inputFieldOutlineErrorColor = "F84900FF";
    // Hexadecimal color of inputFieldOutline if inputField is selected.
    string inputFieldOutlineActiveColor = "1F9DE9FF";
    // Hexadecimal color of inputFieldOutline if inputField isn't selected.
    string inputFieldOutlineInactiveColor = "AEAEAEFF";

    /// <summary>
    /// Set while a password check is pending so ValidatePassword drops further presses; each server
    /// callback clears it.
    /// </summary>
    bool requestInProgress = false;
    TextMeshProUGUI errorText;
    InputField userInputField;
    GameObject buttonsBlocker;
    Image inputFieldOutline;

    protected override void Awake()
    {
      base.Awake();
      // Registered in Awake and removed in OnDestroy, so the Transmitter stops calling these
      // handlers once the popup is destroyed.
      Transmitter.instance.AddListener<UserTimeLimitResetSC>(HandleSC);
      Transmitter.instance.AddListener<WindowRegisteredOpenSC>(HandleSC);
    }

    protected override void OnDestroy()
    {
      Transmitter.instance.RemoveListener<UserTimeLimitResetSC>(HandleSC);
      Transmitter.instance.RemoveListener<WindowRegisteredOpenSC>(HandleSC);
      base.OnDestroy();
    }

    public override void InitAndShowWidow(string title, string message, string windowsStyle, Action<string> externalCallBack, List<string> lables, List<Texture2D> images, bool blockCollect = true)
    {
      // Every lookup happens before base.InitAndShowWidow, and the outline starts in the inactive
      // color until Update recolors it.
      inputFieldOutline = WindowsUtils.FindELAChild<Image>(this.gameObject, INPUTFIELD_OUTLINE_OBJECT_NAME);
      if (inputFieldOutline == null)
      {
        Debug.LogError("inputFieldOutline is null on Popup_UserTimeLimit_TimeOut prefab. Check that the gameobject named " + INPUTFIELD_OUTLINE_OBJECT_NAME + " exists and that it has an Image component on it.");
      }
      inputFieldOutline.color = inputFieldOutline.color.FromHex(inputFieldOutlineInactiveColor);

      errorText = WindowsUtils.FindELAChild<TextMeshProUGUI>(this.gameObject, ERROR_TEXT_OBJECT_NAME);
      if (errorText == null)
      {
        Debug.LogError("errorText is null on Popup_UserTimeLimit_TimeOut prefab. Check that the gameobject named " + ERROR_TEXT_OBJECT_NAME + " exists and that it has a TextMeshProUGUI component on it.");
      }
      // Hidden at start; its visibility is the error flag Update reads, and it is hidden again
      // only when a new password check begins.
      errorText.gameObject.SetActive(false);

      // Found by a fixed path under this transform with Transform.Find; if the path is missing,
      // buttonsBlocker stays unassigned.
      Transform blocker = this.gameObject.transform.Find(BLOCKER_OBJECT_NAME);
      if (blocker != null)
      {
        buttonsBlocker = blocker.gameObject;
        if (buttonsBlocker == null)
        {
          Debug.LogError("buttonsBlocker is null on Popup_UserTimeLimit_TimeOut prefab. Check that the gameobject named " + BLOCKER_OBJECT_NAME + " exists.");
        }
      }

      userInputField = WindowsUtils.FindELAChild<InputField>(this.gameObject, PASSWORD_INPUT_OBJECT_NAME);
      if (userInputField == null)
      {
        Debug.LogError("userInputField is null on Popup_UserTimeLimit_TimeOut prefab. Check that the gameobject named " + PASSWORD_INPUT_OBJECT_NAME + " exists and that it has a InputField component on it.");
      }
      userInputField.onValueChanged.AddListener(OnInputFieldValueChanged);
      // Clears any password left from an earlier showing.
      userInputField.text = string.Empty;

      m_additionalContentJson = ADDITIONAL_CONTENT_NAME;

      base.InitAndShowWidow(title, message, windowsStyle, externalCallBack, lables, images, blockCollect);
    }

    private void Update()
    {
      // The error state wins over focus: while the error label is visible, the outline keeps the
      // error color even if the field is focused.
      if (errorText.gameObject.activeSelf)
      {
        inputFieldOutline.color = inputFieldOutline.color.FromHex(inputFieldOutlineErrorColor);
        return;
      }

      if (userInputField.isFocused)
      {
        inputFieldOutline.color = inputFieldOutline.color.FromHex(inputFieldOutlineActiveColor);
      }
      else
      {
        inputFieldOutline.color = inputFieldOutline.color.FromHex(inputFieldOutlineInactiveColor);
      }
    }

    private void OnInputFieldValueChanged(string value)
    {
      // Reads the field's text, not the argument; one character is enough to lift the blocker, and
      // an empty field puts it back.
      if (userInputField.text.Length >= 1)
      {
        SetBlockerState(false);
      }
      else
      {
        SetBlockerState(true);
      }
    }

    private void SetBlockerState(bool enabled)
    {
      buttonsBlocker.SetActive(enabled);
    }

    public override void StartAnalyticsView()
    {
      AnalyticsReportView();
    }

    public override void OnWindowButtonPressed(string buttonName)
    {
      // Both time-limit buttons go through the password check with different success actions. The
      // forgot-password button needs no password, and other names are ignored rather than passed
      // to the base window.
      switch (buttonName)
      {
        case "AdjustTimeLimitButton":
          ValidatePassword(OpenExtendTimePopup);
          break;
        case "DisableTimeLimitButton":
          ValidatePassword(OpenDisableTimeLimitConfirmationPopup);
          break;
        case "ForgotPasswordButton":
          OnForgotPasswordButtonWasClicked();
          break;
      }
    }

    private void OpenDisableTimeLimitConfirmationPopup()
    {
      WindowsManager.instance.OpenDisableTimeLimitConfirmationPopup(this.GetType());
    }

    private void OpenExtendTimePopup()
    {
      WindowsManager.instance.OpenUserTimeLimitExtendTimePopup();
    }

    public override void HandleNativeBackButtonPressed()
    {
      // no-op
      // Do not allow anyone to close this Popup without adjusting the time or disabling time outs.
    }

    // Close when Synapse command fires
    public void HandleSC(UserTimeLimitResetSC command)
    {
      CloseWindow();
    }

    public void HandleSC(WindowRegisteredOpenSC command)
    {
      // Closing here lets whichever follow-up popup the password opened take this popup's place.
      Type windowType = command.window.GetType();
      if (windowType == typeof(UserTimeLimitExtendTimePopup) ||
          windowType == typeof(UserTimeLimitDisableTimeLimitConfirmationPopup))
      {
        CloseWindow();
      }
    }

    private void OnForgotPasswordButtonWasClicked()
    {
      Application.OpenURL("https://www.parent-account.example/reset-password");
    }

    private void ValidatePassword(Action successCallback)
    {
      // A press while a check is pending is dropped, even if it is for the other button.
      if (requestInProgress)
      {
        return;
      }

      errorText.gameObject.SetActive(false);
      requestInProgress = true;
      // The password is read once, at the moment of the press.
      string pass = userInputField.text;
      Action<ValidatePassword> success = (ValidatePassword payload) =>
      {
        // Unity's overloaded equality makes this true once the popup has been destroyed, so a late
        // reply leaves the destroyed UI alone.
        if (this == null)
        {
          return;
        }
        if (payload.valid)
        {
          if (successCallback != null)
          {
            successCallback();
          }
        }
        else
        {
          // A rejected password shows the error label, which Update turns into the error outline
          // color.
          errorText.gameObject.SetActive(true);
        }
        requestInProgress = false;
      };
      Action<IEndpointError> failure = (IEndpointError error) =>
      {
        if (this == null)
        {
          return;
        }
        // A request failure looks the same to the user as a wrong password; the error is only
        // logged.
        Debug.LogError("ValidatePassword had an error: " + error.ToString());
        errorText.gameObject.SetActive(true);
        requestInProgress = false;
      };

      Client.Endpoints.Parent.ValidatePassword(pass, success, failure);
    }
  }
}
