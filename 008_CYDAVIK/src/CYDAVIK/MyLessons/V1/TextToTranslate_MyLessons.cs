/*
 * A TextToTranslate subclass with a serialized TextMeshProUGUI field tagged with the "MyLessons"
 * context.
 */
using TMPro;
using Core.Localization.LinguaFranca.Runtime;

namespace CYDAVIK.MyLessons.V1
{
  public class TextToTranslate_MyLessons : TextToTranslate
  {
    [TranslationKeyIsValueInInspector(context: "MyLessons")]
    [UnityEngine.SerializeField]
    private TextMeshProUGUI text;
  }
}
