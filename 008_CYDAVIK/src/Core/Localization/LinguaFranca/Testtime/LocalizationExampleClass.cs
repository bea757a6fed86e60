/*
 * Example MonoBehaviour mixing members with and without TranslationAttribute across fields and
 * properties, instance and static, every visibility, serialized or not, context and plural
 * arguments, and repeated keys. LFHandlerComponent's scan binds only instance members, so static
 * members here are never set by it. It sets fields declared on this class and its bases, but only
 * properties declared on the runtime type.
 */
using Core.Localization.LinguaFranca.Runtime;
using UnityEngine;  
using UnityEngine.UI;
namespace Core.Localization.LinguaFranca.Testtime
{
    /// <summary>
    /// Applied to the class itself; the shown scans look only at fields and properties.
    /// </summary>
    [Translation("class_localization_key")]
    public class LocalizationExampleClass : MonoBehaviour
    {
        string notLocalizedField1;
        [Translation("Name")]
        string localizedFieldName;
         
        public string notLocalizedField2;
        /// <summary>
        /// Three string arguments: key, a second text and a third value.
        /// </summary>
        [Translation("You have {0} posts", "You have {0} posts", "posts")]
         
        public string localizedFieldPost;
        public int postNumber;

        [Translation("publicField")]
        public string publicField;

        [SerializeField]
        [Translation("protectedField")]
        public string protectedField;

        [SerializeField]
        [Translation("privateFiled")]
        string privateFiled;

        static string notLocalizedField3;

        /// <summary>
        /// Same key as the next field, with a different second argument.
        /// </summary>
        [Translation("File", "Menu|Open")]
        public string localizedFieldFileContext_1;

        [Translation("File", "metal tool with a roughened surface")]
        public string localizedFieldFileContext_2;

        public static string notLocalizedField4;
        /// <summary>
        /// Static, so instance-only reflection scans pass over it.
        /// </summary>
        [Translation("test_key_for_public_static_field_4")]
        public static string localizedField4;

        /// <summary>
        /// The same key is used on two plain private fields here, and on two serialized fields
        /// below.
        /// </summary>
        [Translation("warning_for_this_key")]
        string warningForFieldWithExistedLocalizationKey_1;

        [Translation("warning_for_this_key")]
        string warningForFieldWithExistedLocalizationKey_2;

        [Translation("no_warning_for_this_key")]
        [SerializeField]
        string noWarningForFieldWithExistedLocalizationKey_1;

        [SerializeField]
        [Translation("no_warning_for_this_key")]
        string noWarningForFieldWithExistedLocalizationKey_2;


        string notLocalizedProperty1
        {
            get;
            set;
        }
        [Translation("Message")]
        string localizedPropertyMessage { get; set; }

        public string notLocalizedProperty2
        {
            get;
            set;
        }
        [Translation("publicProperty")]
        public string publicProperty { get; set; }

        [SerializeField]
        [Translation("protectedProperty")]
        public string protectedProp { get; set; }

        [SerializeField]
        [Translation("privateProperty")]
        string privateProp { get; set; }

        static string notLocalizedProperty3 { get; set; }

        [Translation("test_key_for_private_static_property_3")]
        static string localizedProperty3 { get; set; }

        [SerializeField]
        public static string notLocalizedProperty4 { get; set; }

        [Translation("test_key_for_public_static_property_4")]
        public static string localizedProperty4 { get; set; }
    }
}
