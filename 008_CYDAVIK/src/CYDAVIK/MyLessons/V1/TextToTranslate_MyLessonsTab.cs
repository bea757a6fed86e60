/*
 * A TextToTranslate subclass with a serialized TextMeshProUGUI field tagged with the
 * "MyLessonsTab" context.
 */
using TMPro;
using Core.Localization.LinguaFranca.Runtime;

namespace CYDAVIK.MyLessons.V1
{
  public class TextToTranslate_MyLessonsTab : TextToTranslate
  {
    [TranslationKeyIsValueInInspector(context: "MyLessonsTab")]
    [UnityEngine.SerializeField]
    private TextMeshProUGUI text;
  }
}
