/*
 * On Awake, for wide-phone devices according to QualityManager, swaps the Animator's controller
 * for an override controller. The override replaces the clip named DUMMY with a serialized clip.
 * If the Animator has no controller, a controller is loaded from Resources by name.
 * iPhoneXScriptUpdate is a serializable helper that sets a RectTransform's sizeDelta when its flag
 * is enabled.
 */
using UnityEngine;
using UnityEngine.Assertions;

/// <summary> Should be added to object where x offset should be applied. </summary>
public class iPhoneXAdjuster : MonoBehaviour
{
  private const string _dummyClipName = "DUMMY";
  private const string _iPhoneXAnimatorController = "IPhoneXController";
  
  [SerializeField] private AnimationClip _overrideAnimationClip;
  [SerializeField] private Animator _animator;
  [SerializeField] private bool _updatePropertiesWithScript;

  public bool hasClip { get { return _overrideAnimationClip != null; } }

  private void Awake()
  {
    // Checked once at startup; later changes to the device flag have no effect.
    if (CYDAVIK.Core.V1.Settings.QualityManager.IsWidePhone)
    {
      UpdateControllerWithOverride();
    }
  }

  private void UpdateControllerWithOverride()
  {
    if (_animator == null)
    {
      // Falls back to an Animator on the same GameObject.
      _animator = this.GetComponent<Animator>();
    }
    
    RuntimeAnimatorController controller = _animator.runtimeAnimatorController;
    
    if (controller == null)
    {
      // Loaded from a Resources folder by the name in _iPhoneXAnimatorController.
      controller = Resources.Load<RuntimeAnimatorController>(_iPhoneXAnimatorController);
    }
    
    var overrideController = new AnimatorOverrideController();
    overrideController.runtimeAnimatorController = controller;
    // The indexer replaces the controller clip whose name is DUMMY with the serialized clip.
    overrideController[_dummyClipName] = _overrideAnimationClip;
    
    // From here the Animator plays the override controller.
    _animator.runtimeAnimatorController = overrideController;
  }
}

[System.Serializable]
public class iPhoneXScriptUpdate
{
  [SerializeField] private RectTransform _targetRectTransform;
  
  [SerializeField] private bool _updateSizeDelta;
  [SerializeField] private Vector2 _newSizeDelta;

  /// <summary>
  /// Does nothing when no target is assigned or _updateSizeDelta is off.
  /// </summary>
  public void UpdateProperties()
  {
    if (_targetRectTransform != null)
    {
      if (_updateSizeDelta)
      {
        _targetRectTransform.sizeDelta = _newSizeDelta;
      }
    }
  }
}
