/*
 * Extends the launch popup's asset setup to show the store icon and launch button that match
 * AppData.Store. The icon name defaults to "Icon_Android" and switches to "Icon_IOS" for both iOS
 * stores. The store name selects which child of LaunchButtonContainer is activated. When a
 * container or child is missing, each lookup logs a warning and activates nothing.
 */
using CYDAVIK.Core.Synapse.V1;
using UnityEngine;

public class MusicVideoAppPopup : LaunchConstellationAppPopup
{
    protected override void ExtractAdditionalAssets()
    {
        // The base hides the loading indicator before the icons are set.
        base.ExtractAdditionalAssets();
        string iconName = "Icon_Android";
        string storeName = string.Empty;
        // Google, Amazon and Samsung keep the Android icon. A store not listed also keeps it and
        // leaves storeName empty.
        switch (CYDAVIK.Core.V1.AppData.AppData.Store)
        {
            case CYDAVIK.Core.V1.AppData.StoreInfo.GOOGLE:
                storeName = "Google";
                break;
            case CYDAVIK.Core.V1.AppData.StoreInfo.AMAZON:
                storeName = "Amazon";
                break;
            case CYDAVIK.Core.V1.AppData.StoreInfo.SAMSUNG:
                storeName = "Samsung";
                break;
            case CYDAVIK.Core.V1.AppData.StoreInfo.IOS_US:
            case CYDAVIK.Core.V1.AppData.StoreInfo.IOS_CN:
                iconName = "Icon_IOS";
                storeName = "iOS";
                break;
        }

        // A missing container yields null here and reaches the warning.
        GameObject value = transform.Find("Content/UIPanel/Body/StoreIconContainer")?.gameObject;
        GameObject iconToEnable;
        if (value == null)
        {
            UnityEngine.Debug.LogWarning("MVA Popup Could not find the StoreIconContainer");
        }
        else
        {
            // Only the chosen icon is activated; the other icons keep whatever state the prefab
            // gives them.
            iconToEnable = value.transform.Find(iconName)?.gameObject;
            if (iconToEnable == null)
            {
                UnityEngine.Debug.LogWarning("MVA Popup could not find the storeIcon");
            }
            else
            {
                iconToEnable.SetActive(true);
            }
        }

        // The button child is named after the store; with an empty storeName no button is found
        // and the warning is logged.
        value = transform.Find("Content/UIPanel/Footer/LaunchButtonContainer")?.gameObject;
        if (value == null)
        {
            UnityEngine.Debug.LogWarning("MVA Popup Could not find the LaunchButtonContainer");
        }
        else
        {
            iconToEnable = value.transform.Find(storeName)?.gameObject;
            if (iconToEnable == null)
            {
                UnityEngine.Debug.LogWarning("MVA Popup could not find the launchButton");
            }
            else
            {
                iconToEnable.SetActive(true);
            }
        }
        // Cleanup for GC
        iconName = string.Empty;
        storeName = string.Empty;
        value = null;
        iconToEnable = null;
    }
}
