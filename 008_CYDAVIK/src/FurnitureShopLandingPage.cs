using UnityEngine;
using TMPro;
using CYDAVIK.Components.V1.PooledScrollRect;
using CYDAVIK.Debugging.V1;
using CYDAVIK.Localization.V1;
using CYDAVIK.Pages.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.Utility.V1;
using CYDAVIK.Shopping.V1;
using CYDAVIK.Shopping.V1.UI;
using CYDAVIK.DalneTia.AvatarCornerHUD.V1;
using CYDAVIK.DalneTia.Booster.V1;
using CYDAVIK.DalneTia.Booster.UI.V1;
using CYDAVIK.DalneTia.StarFrame.V1;
using CYDAVIK.Core.V1.Utils;

/// <summary>
/// Adds no members of its own; all behaviour comes from BasePageWithParameters.
/// </summary>
public class FurnitureShopLandingPage : BasePageWithParameters
{
}
