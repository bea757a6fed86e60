/*
 * A test behaviour that loads an asset bundle from StreamingAssets and spawns an avatar from it
 * through two buttons. The load button must be pressed first: it opens LearningPath/<name>.sdpi
 * and logs every asset name. The second button instantiates the "AvatarGirl" prefab from that
 * bundle, adds a GafAvatarResourceLoader and an AnimatorMotionController, and sets IsMoving.
 */
using CYDAVIK.LearningPath.V2;
using CYDAVIK.LearningPath.V2.Core;
using CYDAVIK.LearningPath.V2.Data;
using UnityEngine;
using UnityEngine.UI;

public class AvatarLoadTest : MonoBehaviour
{
  [SerializeField]
  private string _bundleName;
  [SerializeField]
  private Button _loadBundle;
  [SerializeField]
  private Button _instantiateAvatar;

  private AssetBundle _bundle;

  /*  GAME LIFE CYCLE  */
  private void Awake()
  {
    this._loadBundle.onClick.RemoveAllListeners();
    this._loadBundle.onClick.AddListener(this.LoadBundleButtonHandler);
    this._instantiateAvatar.onClick.RemoveAllListeners();
    this._instantiateAvatar.onClick.AddListener(this.InstantiateAvatarButtonHandler);
  }

  /*  PRIVATE  */
  private void LoadBundleButtonHandler()
  {
    string bundleFullPath = System.IO.Path.Combine(Application.streamingAssetsPath, $"LearningPath/{_bundleName}.sdpi");
    Debug.Log($"Loading bundle at: {bundleFullPath}".LC_CYAN());
    // AssetBundle.LoadFromFile returns null when the file cannot be loaded, and the next line then
    // throws.
    this._bundle = AssetBundle.LoadFromFile(bundleFullPath);
    string[] assetNames = this._bundle.GetAllAssetNames();
    for (int i = 0; i < assetNames.Length; i++)
    {
      Debug.Log($"asset: {assetNames[i]}".LC_CYAN());
    }
  }

  private void InstantiateAvatarButtonHandler()
  {
    GameObject       loadedAvatarPrefab = this._bundle.LoadAsset<GameObject>("AvatarGirl");
    GameObject       copiedObject       = Object.Instantiate(loadedAvatarPrefab);
    GafAvatarResourceLoader avatarLoader       = copiedObject.AddComponent<GafAvatarResourceLoader>();
    avatarLoader.setUp();
    AnimatorMotionController script = copiedObject.AddComponent<AnimatorMotionController>();
    script.IsMoving = true;
  }
}
