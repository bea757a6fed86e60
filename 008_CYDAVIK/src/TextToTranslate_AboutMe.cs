/*
 * Translatable text field for the "About Me" label, set up in the inspector.
 */
using Core.Localization.LinguaFranca.Runtime;

public class TextToTranslate_AboutMe : TextToTranslate
{
    [UnityEngine.SerializeField] [TranslationKeyIsValueInInspector("About Me", null, true)] 
    private TMPro.TextMeshProUGUI text = default;

    public TextToTranslate_AboutMe(){ }
}
