/*
 * Localizes a GameObject hierarchy by reflection when Translate is called. Members marked with
 * TranslationAttribute get the string from TranslationInterpreter. Components whose fields carry
 * TranslationKeyIsValueInInspector get a TranslationKeyInInspectorDump, which then rewrites their
 * values. After both passes the TextTranslated event fires. TranslateBack asks every dump in the
 * hierarchy, inactive ones included, to restore its keys. The Text and TextMeshPro helpers replace
 * each text with the translation found under its current content.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


namespace Core.Localization.LinguaFranca.Runtime
{

#pragma warning disable 0067

    public class LFHandlerComponent : MonoBehaviour, ITranslator
    {
        /// <summary>
        /// Used by the attribute and text scans: false limits them to this GameObject's own
        /// components, and m_translateInactive only matters when children are included. The
        /// inspector-marker scan ignores both and always walks the whole hierarchy, inactive
        /// objects included.
        /// </summary>
        [SerializeField] protected bool m_translateChild = true;
        [SerializeField] protected bool m_translateInactive = true;

        protected virtual void Awake()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        /// <summary>
        /// Attribute-marked members are written before the inspector dumps run, and listeners are
        /// notified only after both passes.
        /// </summary>
        public void Translate()
        {
            TranslateAllFieldAndPropertyWithAttribureInAllComponet();
            TranstaleAllTextSetInInspectorWithAttribute();

            OnTextTranslated(EventArgs.Empty);
        }

        public void TranslateBack()
        {
            TranslateBackAllTranslationKeyInInspectorDumps();
        }

        public event EventHandler<EventArgs> TextTranslated;

        protected virtual void OnTextTranslated(EventArgs e)
        {
            if(TextTranslated != null)
            {
                TextTranslated(this, e);
            }
        }
        #region Tranlate text in copmonent marked with setting in inspector

        /// <summary>
        /// Dumps are looked up per GameObject, so several marked components on one object share the
        /// first dump found or added.
        /// </summary>
        private void TranstaleAllTextSetInInspectorWithAttribute()
        {
            var comps = GetAllComponentInChildrenWichHasMarkerInInspector();
            foreach (var comp in comps)
            {
                var translationKeyInInspectorDump = comp.GetComponent<TranslationKeyInInspectorDump>();
                if(translationKeyInInspectorDump != null)
                {
                    continue;
                }
                // Only a newly added dump captures keys, so calling Translate again skips the
                // capture step.
                translationKeyInInspectorDump = comp.gameObject.AddComponent<TranslationKeyInInspectorDump>();
                translationKeyInInspectorDump.MakeLocalizationKeyInInspectorDump();
            }

            // The second pass covers both new and existing dumps, passing false where
            // TranslateBack passes true.
            foreach (var comp in comps)
            {
                var translationKeyInInspectorDump = comp.GetComponent<TranslationKeyInInspectorDump>();
                if (translationKeyInInspectorDump != null)
                {
                    translationKeyInInspectorDump.ReplaceFieldValueToLocalizationKeys(false);
                }
            }
        }

        private void TranslateBackAllTranslationKeyInInspectorDumps()
        {
            var translationKeyInInspectorDumps = this.gameObject.GetComponentsInChildren<TranslationKeyInInspectorDump>(true);
            for (int i = 0; i < translationKeyInInspectorDumps.Length; i++)
            {
                translationKeyInInspectorDumps[i].ReplaceFieldValueToLocalizationKeys(true);
            } 
        }

        private List<Component> GetAllComponentInChildrenWichHasMarkerInInspector()
        {
            // Unity returns null entries for missing scripts; they are logged and skipped below.
            var monos =  this.gameObject.GetComponentsInChildren<Component>(true);
            var lst = new List<Component>();

            // lastMono stops repeated additions while one component's several marked fields are
            // scanned; the break only leaves the attribute loop.
            var lastMono = (Component)null;
            foreach (var mono in monos)
            {
                if (mono == null)
                {
                    Debug.LogWarning("MISSING COMPONENT detected on object name=" + this.gameObject.name);
                    continue;
                }
                var t = mono.GetType();
                // Fields are collected through the base classes, so marked private fields declared
                // on a base type are found too.
                var fields = t.GetFieldInfosIncludingBaseClasses(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                
                foreach (FieldInfo field in fields)
                {
                    object[] attributes = field.GetCustomAttributes(false);

                    foreach (object attr in attributes)
                    {

                        if (attr is TranslationKeyIsValueInInspector)
                        {
                            if(mono != lastMono)
                            {
                                lst.Add(mono);
                                lastMono = mono;
                            }
                            
                            break;
                        }
                    }
                }
            }
            // Drops any remaining repeats and keeps first-seen order.
            lst = RemoveDuplicated(lst);

            return lst;

        }

        private List<Component> RemoveDuplicated(List<Component> comps)
        {
            var newcomps = new List<Component>();
            foreach (var comp in comps)
            {
                if (!newcomps.Contains(comp))
                {
                    newcomps.Add(comp);
                }
            }

            return newcomps;
        }
        #endregion

        #region Tranlate text in copmonent
        private void TranstaleAllTextMeshProComponents()
        { 
            var texts = m_translateChild ?
                this.gameObject.GetComponentsInChildren<TextMeshProUGUI>(m_translateInactive) :
                this.gameObject.GetComponents<TextMeshProUGUI>();

            if (texts == null || texts.Length == 0)
            {
                Debug.LogWarning("LFHandlerComponent on object but TextMeshProUGUI not found" + this.gameObject.name);
                return;
            }

            foreach (var text in texts)
            {

                // The current text is the lookup key; on null the text is left unchanged and a
                // warning is logged.
                var localizedString = TranslationInterpreter.instance.LocalizeString(text.text);

                if (localizedString != null)
                { 
                    text.text = localizedString;
                }
                else
                { 
                    Debug.LogWarning("LFHandlerComponent on object but translated TextMeshProUGUI not foundtext.text " + this.gameObject.name);
                }
            }
        }

        private void TranstaleAllTextComponents()
        {

            var texts = m_translateChild ?
                this.gameObject.GetComponentsInChildren<Text>(m_translateInactive) :
                this.gameObject.GetComponents<Text>();

            if (texts == null || texts.Length == 0)
            {
                Debug.LogWarning("LFHandlerComponent on object but Text not found" + this.gameObject.name);
                return;
            }

            foreach (var text in texts)
            {                
                var localizedString = TranslationInterpreter.instance.LocalizeString(text.text);

                if (localizedString != null)
                { 
                    text.text = localizedString;
                }
                else
                { 
                    Debug.LogWarning("LFHandlerComponent on object but translated text not foundtext.text " + this.gameObject.name);
                }
 
            }
              
        }
        #endregion

        #region Tranlate text in field of componet
        private void TranslateAllFieldAndPropertyWithAttribureInAllComponet()
        {

            var monos = m_translateChild ?
             this.gameObject.GetComponentsInChildren<MonoBehaviour>(m_translateInactive) :
             this.gameObject.GetComponents<MonoBehaviour>();

            foreach (var mono in monos)
            {
                if (mono != null)
                {
                    System.Type type = mono.GetType();
                    // Because of DeclaredOnly and no base walk, only properties declared on the
                    // runtime type are checked; inherited marked properties are skipped, unlike
                    // fields, and static members are excluded.
                    PropertyInfo[] properties = type.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);

                    foreach (PropertyInfo property in properties)
                    {
                        object[] attributes = property.GetCustomAttributes(false);

                        foreach (object attr in attributes)
                        {

                            if (attr is TranslationAttribute)
                            {
                                var attribure = attr as TranslationAttribute;
                                var localizedString = TranslationInterpreter.instance.LocalizeAttribute(attribure);
                                if (localizedString != null)
                                {
                                    // The localized string is assigned directly, so the property
                                    // needs a setter that accepts a string.
                                    property.SetValue(mono, localizedString, null);
                                }
                                else
                                {
                                    Debug.LogWarning("LFHandlerComponent on object but translated text not found" +
                                                     " type  =" + type +
                                                     " property = " + property.Name +
                                                     "gameObject = " + this.gameObject.name);
                                }

                            }
                        }
                    }

                    // Fields include those declared on base classes, but still only instance ones,
                    // so static marked fields are never set.
                    FieldInfo[] fields = type.GetFieldInfosIncludingBaseClasses(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                     
                    foreach (FieldInfo field in fields)
                    {
                        object[] attributes = field.GetCustomAttributes(false);

                        foreach (object attr in attributes)
                        {

                            if (attr is TranslationAttribute )
                            {
                                var attribure = attr as TranslationAttribute;
                                var localizedString = TranslationInterpreter.instance.LocalizeAttribute(attribure);
                                if (localizedString != null)
                                {
                                    // SetValue throws when the field type cannot take a string,
                                    // for example a Text; the error is logged and scanning
                                    // continues.
                                    try
                                    {
                                        field.SetValue(mono, localizedString);
                                    }
                                    catch (Exception e)
                                    {
                                        Debug.LogException(e);
                                        Debug.Log(" localizedString = " + localizedString + " component = " + mono + " attr.key = " + attribure.key);
                                    }
                                    
                                }
                                else
                                {
                                    Debug.LogWarning("LFHandlerComponent on object but translated text not found" +
                                                     " type  =" + type +
                                                     " property = " + field.Name +
                                                     "gameObject = " + this.gameObject.name);
                                }

                            }
                        }
                    }
                }
            }
        }
		#endregion
        
    }
}
