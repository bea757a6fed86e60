/*
 * Shows one app tile in the offline UI. Init sets the icon and label, then either hooks the button
 * click to push the app's deeplink or, when deeplinking is off, disables the button component.
 * Subclasses override GetActivityParentReference to give activity tiles a parent; the base returns
 * null.
 */
using CYDAVIK.Deeplink.V1;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class OfflineAppContainer : MonoBehaviour, IOfflineAppDataContainer
{
    #region private fields
    private string _deeplinkPath;
    private OfflineExperienceAnimatedButton _appAnimatedButton;
    #endregion private fields

    #region inspector fields
    [SerializeField]
    protected TextMeshProUGUI _appLabel;
    [SerializeField]
    protected RawImage _appIcon;
    #endregion inspector fields

    /// <summary>
    /// Set in Init and checked again in OnDestroy, so the click handler is removed only when it was
    /// added.
    /// </summary>
    private bool _useDeeplink;

    #region public methods
    public virtual void Init(Texture2D icon, string readout, string deeplinkPath, bool usesDeeplink = true)
    {
        _appIcon.texture = icon;
        _appLabel.text = readout;
        _appAnimatedButton = GetComponent<OfflineExperienceAnimatedButton>();
        this._deeplinkPath = deeplinkPath;
        this._useDeeplink = usesDeeplink;

        // Looks only on this GameObject, not its children; with no button, the tile just shows its
        // icon and label.
        if (_appAnimatedButton != null && _useDeeplink)
        {
            _appAnimatedButton.OnClick += DeeplinkRedirect;
        }

        if (_appAnimatedButton != null && !_useDeeplink)
        {
            _appAnimatedButton.enabled = false;
        }
    }
    #endregion public methods

    #region private methods
    private void OnDestroy()
    {
        if (_appAnimatedButton != null && _useDeeplink)
        {
            _appAnimatedButton.OnClick -= DeeplinkRedirect;
        }
    }

    public virtual Transform GetActivityParentReference()
    {
        return null;
    }

    public virtual GameObject GetGameObject()
    {
        return gameObject;
    }

    /// <summary>
    /// Pushes the deeplink only when its URL scheme is handled and the app is not running in the
    /// editor; otherwise a click does nothing.
    /// </summary>
    private void DeeplinkRedirect()
    {
        if (DeepLinkMessenger.IsUrlSchemeHandled(_deeplinkPath) && !Application.isEditor)
        {
            DeepLinkMessenger.SerializeAndPushMessage(_deeplinkPath, null);
        }
    }
    #endregion private methods
}
