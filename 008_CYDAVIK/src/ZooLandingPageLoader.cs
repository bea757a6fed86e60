/*
 * Loads the zoo landing page prefab as soon as the loader wakes, showing a progress indicator
 * until it arrives. A coroutine waits one frame, then waits on BundleStorage for the instantiated
 * prefab. The callback sets it up as a ZooLandingPage under this loader, names it and marks it as
 * a persistent scene, then hides the indicator.
 */
using System.Collections;
using UnityEngine;

using CYDAVIK.Assets.V2;
using CYDAVIK.UI.V1;
using CYDAVIK.Core.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.WebServices.V1;

public class ZooLandingPageLoader : BasePageLoader
{
    private const string _prefabName = "Pages/ZooUI";
    private const string _additionalJsonFilename = "ZooLanding/zoolanding_additional_content";
    private bool m_LoadedOnce = false;

    protected override void Awake()
    {
        base.Awake();
        // Shown under the tag "ZooLoader", which the success callback uses to hide it.
        CYDAVIK.UI.V1.LoadingIndicatorHandler.instance.ShowProgressIndicator(true, "ZooLoader");
        ManualLoad();
    }
    public string GetPersistentSceneName()
    {
        return "ZooIntro";
    }

    public IEnumerator WaitForStartPersistentScene()
    {
        // Waiting one frame means the request starts only after Awake has returned.
        yield return null;
        yield return BundleStorage.instance.WaitForGameObject(_prefabName,
            OnGetInstantiatedGameObject, null, this, false, false, AssetSourceType.REGULAR);
    }

    public void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, AssetBundleRequest info)
    {
        // On failure the indicator shown in Awake stays visible, because the hide call is reached
        // only on success.
        if (!isSuccess || obj == null)
        {
            Debug.LogError("Can not load object " + (info != null ? info.bundleName : "null") + "in class " + GetType().Name);
            return;
        }
        m_additionalContentJson = _additionalJsonFilename;
        var zooLandingPage = InitControllerOfType<ZooLandingPage>(obj);
        zooLandingPage.transform.SetParent(transform);
        var persistentScene = zooLandingPage.gameObject.AddComponent<PersistentScene>();
        // The page is renamed "ZooIntro", and the same name is stored as the PersistentScene
        // prefab name, so the two match.
        zooLandingPage.name = GetPersistentSceneName();
        persistentScene.prefabName = zooLandingPage.name;
        m_LoadedOnce = true;

        CYDAVIK.UI.V1.LoadingIndicatorHandler.instance.ShowProgressIndicator(false, "ZooLoader");
    }

    void ManualLoad()
    {
        StartCoroutine(WaitForStartPersistentScene());
    }
}
