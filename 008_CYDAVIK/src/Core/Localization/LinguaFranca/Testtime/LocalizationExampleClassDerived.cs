/*
 * Subclass adding marked public, protected and private fields and properties. On such an instance
 * LFHandlerComponent sets the fields of this class and its base. It sets only the properties
 * declared here, not the base's marked properties.
 */
using Core.Localization.LinguaFranca.Runtime;
using UnityEngine; 

namespace Core.Localization.LinguaFranca.Testtime
{
    public class LocalizationExampleClassDerived : LocalizationExampleClass
    {
        [Translation("publicFieldDerived")]
        public string publicFieldDerived;

        [SerializeField]
        [Translation("protectedFieldDerived")]
        public string protectedFieldDerived;

        [SerializeField]
        [Translation("privateFiledDerived")]
        string privateFiledDerived;


        /// <summary>
        /// Declared on the runtime type, so the DeclaredOnly property scan reaches it.
        /// </summary>
        [Translation("publicPropertyDerived")]
        public string publicPropertyDerived { get; set; }

        [SerializeField]
        [Translation("protectedPropertyDerived")]
        public string protectedPropertyDerived { get; set; }

        [SerializeField]
        [Translation("privatePropertyDerived")]
        string privatePropertyDerived { get; set; }


    }
}
