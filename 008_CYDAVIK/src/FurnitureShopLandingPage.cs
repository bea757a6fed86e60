/*
 * Declares a page type that adds nothing to its parameterized base.
 */
using UnityEngine;
using TMPro;
using CYDAVIK.Pages.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.Shopping.V1;
using CYDAVIK.Core.V1.Utils;

public class FurnitureShopLandingPage : BasePageWithParameters
{
}
