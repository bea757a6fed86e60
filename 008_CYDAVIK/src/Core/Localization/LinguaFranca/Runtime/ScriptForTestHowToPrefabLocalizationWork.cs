/*
 * Test component whose fields carry TranslationKeyIsValueInInspector across public, private,
 * protected, serialized, Text-typed, null and context-tagged cases. LFHandlerComponent's marker
 * scan reaches all of them, and the derived class adds its own fields. Because base classes are
 * walked, private fields of the base are found on derived instances too.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Core.Localization.LinguaFranca.Runtime
{
    public class ScriptForTestHowToPrefabLocalizationWork : MonoBehaviour
    {


        #region text
        /// <summary>
        /// Marked component references, unlike the string values below.
        /// </summary>
        [TranslationKeyIsValueInInspector]
        public Text notNullText_yes = null;

        [SerializeField]
        [TranslationKeyIsValueInInspector]
        Text notNullText_no = null;

        [SerializeField, TranslationKeyIsValueInInspector]
        Text nullText = null;
        #endregion

        #region value
        [TranslationKeyIsValueInInspector]
        public string testPublicValue = "testPublicValue_hardcode_in_code_and_not_changed_in_inspector";

        /// <summary>
        /// Same kind of marker with a context argument.
        /// </summary>
        [TranslationKeyIsValueInInspector("Context_1")]
        public string testPublicValueWithContext = "testPublicValue_hardcode_in_code_and_not_changed_in_inspector_context";

        [SerializeField]
        [TranslationKeyIsValueInInspector]
        string testProtectedValue = "testProtectedValue_hardcode_in_code_and_not_changed_in_inspector";

        [SerializeField]
        [TranslationKeyIsValueInInspector]
        string testPrivateValue = "testPrivateValue_in_inspector_in_code_and_not_changed_in_inspector";

        [SerializeField]
        [TranslationKeyIsValueInInspector]
        string testPrivateValue333 = "private_test_1";

        [SerializeField]
        [TranslationKeyIsValueInInspector]
        protected string testPrivateValue777 = "private_test_1";
        #endregion
    }

    /// <summary>
    /// Its own marked fields plus the base's fields, private ones included, are found through the
    /// base-class field walk.
    /// </summary>
    public class ScriptForTestHowToPrefabLocalizationWorkDerived : ScriptForTestHowToPrefabLocalizationWork
    {

        #region text
        [TranslationKeyIsValueInInspector]
        public Text textInDerived = null;


        [TranslationKeyIsValueInInspector]
        public string testPublicValueInDerived = "derived__hardcode_in_code_and_not_changed_in_inspector";

        [SerializeField]
        [TranslationKeyIsValueInInspector]
        protected string testPrivateValue444 = "private_test_1";


        #endregion
        #region value

        #endregion
    }
}
