using Core.Localization.LinguaFranca.Runtime;
using TMPro;
using UnityEngine;

/// <summary>
/// A Translate class for the Site Map main Scene to use LingingaFranca
/// </summary>
public class TextToTranslate_SiteMap : TextToTranslate
{
    #region references
    [SerializeField, TranslationKeyIsValueInInspector("Site Map")] private TextMeshProUGUI text = null;
    [SerializeField] private ResizeBackground resizeBackgroundComponent;
    #endregion

    #region Functions
    /// <summary>
    /// To translate and resize the background
    /// </summary>
    public override void Translate()
    {
        base.Translate();
        // Runs on this component, so the resize stops if this object is disabled or destroyed.
        StartCoroutine(resizeBackgroundComponent.CalculateBackgroundSize());
    }

    /// <summary>
    /// To translate and resize the background
    /// </summary>
    public override void RefreshDumpKeyAndTranslate()
    {
        base.RefreshDumpKeyAndTranslate();
        StartCoroutine(resizeBackgroundComponent.CalculateBackgroundSize());
    }
    #endregion
}
