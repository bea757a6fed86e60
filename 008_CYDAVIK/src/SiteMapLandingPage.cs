using CYDAVIK.Pages.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;

/// <summary>
/// The Landing Page Class
/// Derives from a V1 Page class that has a Parameters object to adjust the UI based on it.
/// </summary>
public class SiteMapLandingPage : BasePageWithParameters
{
    #region Function
    /// <summary>
    /// Buttons start with their alpha set at Awake; the loading indicator is hidden once the asset
    /// data has arrived.
    /// </summary>
    protected override void Awake()
    {        
        base.Awake();
        SetAlphaToObjects(buttons);
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnReceivedData(CYDAVIKWebServicesResponse<GetAssetsPayload> response)
    {
        base.OnReceivedData(response);

        LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
    }
    #endregion
}
