/*
 * On each OnEnable, except the first when skipFirst is set, asks TranslationManager to send its
 * translation message.
 */
namespace Core.Localization.LinguaFranca.Runtime
{
    using UnityEngine;
         
    public class RunTranslateOnEnable : MonoBehaviour
    {
        [SerializeField] private bool skipFirst = true;
        private void OnEnable()
        {
            if(!skipFirst)
            {
                TranslationManager.instance.SendTranslationMessage();
            }
            skipFirst = false;
        }
    }
}
