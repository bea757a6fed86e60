/*
 * Records the text set in the inspector on fields marked with TranslationKeyIsValueInInspector,
 * then later writes either those recorded keys or their translations back into the same fields.
 * MakeLocalizationKeyInInspectorDump walks every component on the GameObject by reflection, reads
 * each marked field's text and stores a LocalizationKeyInfo in keyMap under component type and
 * field name. ReplaceFieldValueToLocalizationKeys walks the same fields and looks each one up in
 * keyMap. With fromDump it restores the recorded key; otherwise it asks TranslationInterpreter for
 * the translation. The dump must come first, because keyMap is the only link between a field and
 * its key.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Core.Localization.LinguaFranca.Runtime
{
    public class TranslationKeyInInspectorDump : MonoBehaviour
    {
        /// <summary>
        /// Maps component type to field name to key info. Each dump rebuilds it, and because it is
        /// keyed by type, two components of the same type on one object collide.
        /// </summary>
        internal Dictionary<Type, Dictionary<string, LocalizationKeyInfo>> keyMap = new Dictionary<Type, Dictionary<string, LocalizationKeyInfo>>();

        private void Awake()
        {
        }

        // For the game object that holds this component, collect all data needed for localization into keyMap
        public void MakeLocalizationKeyInInspectorDump()
        {
            keyMap = new Dictionary<Type, Dictionary<string, LocalizationKeyInfo>>();

            Component[] comps = gameObject.GetComponents<Component>();

            // iterate over all component in object
            foreach (Component comp in comps)
            {
                // A missing script shows up as a null entry in GetComponents, so it is skipped
                // with a warning.
                if (comp == null)
                {
                    Debug.LogWarning("MISSING COMPONENT detected on object name=" + gameObject.name);
                    continue;
                }

                Type type = comp.GetType();
                FieldInfo[] fieldInfos = type.GetFieldInfosIncludingBaseClasses(BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);

                foreach (FieldInfo field in fieldInfos)
                {
                    object[] attributes = field.GetCustomAttributes(false);
                    CollectKeysFromObjectField(field, attributes, type, comp, gameObject);
                }
            }
        }

        // iterate over all attributes for one field in component in the object
        private void CollectKeysFromObjectField(FieldInfo field, object[] attributes, Type type, Component comp, GameObject go)
        {
            foreach (object att in attributes)
            {
                // Only this attribute type triggers collection; all other attributes on the field
                // are ignored.
                if (att is TranslationKeyIsValueInInspector)
                    AddLocalizationKeyFromObjectField(field, att as TranslationKeyIsValueInInspector, type, comp, go);
            }

        }


        // parse localized data and save it in keyMap
        private void AddLocalizationKeyFromObjectField(FieldInfo field, TranslationKeyIsValueInInspector attr, Type type, Component comp, GameObject go)
        {
            if (comp == null)
                return;

            // Fields with null or empty text are not recorded, so a later replace finds no key for
            // them.
            string val = GetValueFromComponent(field, comp);

            if (string.IsNullOrEmpty(val))
                return;

            string key = val;

            // Prefixes the context using the U+0004 separator, as in gettext. Context menu with
            // text Open gives the key menu, U+0004, Open.
            if (attr.context != null && attr.context != string.Empty)
                key = attr.context + '\u0004' + key;

            Dictionary<string, LocalizationKeyInfo> fieldMap;
            bool compKeyMapExists = keyMap.TryGetValue(comp.GetType(), out fieldMap);

            if (!compKeyMapExists)
            {
                fieldMap = new Dictionary<string, LocalizationKeyInfo>();
                keyMap.Add(comp.GetType(), fieldMap);
            }

            // A second component of the same type reaches this check with the same field name and
            // is logged and skipped, so only the first one's text is kept.
            if (fieldMap.ContainsKey(field.Name))
            {
                Debug.LogError("Duplicated localization  value in  comp = " + comp.GetType().Name + " FieldInfo = " + field.Name);
                return;
            }

            fieldMap.Add(field.Name, new LocalizationKeyInfo(key, val, type, attr, attr.context, attr.pluralForm, attr.allowDuplicatedkey));
        }

        // Get object text that should be localized
        private string GetValueFromComponent(FieldInfo field, Component comp)
        {
            // Checks the UI Text and TextMeshPro types and ILocalizedTextInspector in order.
            // Anything else falls back to ToString, so a plain string field yields its own value.
            object fieldValue = field.GetValue(comp);

            if (fieldValue == null)
                return null;

            if (fieldValue is Text)
                return (fieldValue as Text).text;

            if (fieldValue is TextMeshPro)
                return (fieldValue as TextMeshPro).text;

            if (fieldValue is TextMeshProUGUI)
                return (fieldValue as TextMeshProUGUI).text;

            if (fieldValue is ILocalizedTextInspector)
                return (fieldValue as ILocalizedTextInspector).GetTextForLocalization();

            return fieldValue.ToString();
        }




        // fromDump = true: set the dumped keys back as field values
        // fromDump = false: set the localized texts for the dumped keys as field values

        public void ReplaceFieldValueToLocalizationKeys(bool fromDump)
        {
            if (gameObject.name == "aScriptForTestHowToPrefabLocalizationWork")
            Debug.Log(gameObject.name);

            Component[] comps = gameObject.GetComponents<Component>();

            // iterate over all components in object
            foreach (Component comp in comps)
            {
                if (comp == null)
                {
                    Debug.LogWarning("MISSING COMPONENT detected on object name=" + gameObject.name);
                    continue;
                }

                Type type = comp.GetType();
                FieldInfo[] fieldInfos = type.GetFieldInfosIncludingBaseClasses(BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);

                // iterate over all fields in componen
                foreach (FieldInfo field in fieldInfos)
                {
                    object[] attributes = field.GetCustomAttributes(false);
                    ReplaceKeysFromObjectField(field, attributes, type, comp, gameObject, fromDump);
                }
            }
        }




        // iterate over all attributes for one field in component in the object
        // replace it with localized key
        private void ReplaceKeysFromObjectField(FieldInfo field, object[] attributes, Type type, Component comp, GameObject go, bool fromDump)
        {
            foreach (object att in attributes)
            {
                if (att is TranslationKeyIsValueInInspector)
                    ReplaceLocalizationKeyToObjectField(field, att as TranslationKeyIsValueInInspector, type, comp, go, fromDump);
            }
        }




        // replace keys by localized message
        private void ReplaceLocalizationKeyToObjectField(FieldInfo field, TranslationKeyIsValueInInspector attr, Type type, Component comp, GameObject go, bool fromDump)
        {
            if (comp.gameObject.name == "Text_no1_not_translated_link_so_warninig")
                Debug.Log(go.name);

            if (comp == null)
                return;


            // Looks up the entry by component type and field name, matching how the dump stored
            // it; null means nothing was recorded.
            LocalizationKeyInfo dumpLocalizationKeyInfo = GetDumpLocalizationKeyForThisObjectSettingInInspector(comp.GetType(), field.Name);

            // Restore mode writes the recorded name back into the field. A missing entry only
            // warns and leaves the field unchanged.
            if (fromDump)
            {
                if (dumpLocalizationKeyInfo != null)
                {
                    SetValueToComponent(field, comp, dumpLocalizationKeyInfo.name);
                    return;
                }

                Debug.LogWarning("Can not find key for localizaion in dump = "
                    + comp.GetType()
                    + " field" + field.Name
                    + " This situation is possible if you add in code component with some field marked with atribute in TranslationKeyIsValueInInspector (but you added this comoinetd dynamicaly, so no value in inspector)"
                    + " Most likely it is a mistake, but if you really need this use TranslationAttribute instead atrribute TranslationKeyIsValueInInspector in component =  "
                    + comp.GetType()
                    + " field = " + field.Name
               );

                return;
            }


            string val = null;

            // Without a dump entry, the field's current text is read only to report it. Empty text
            // ends quietly because the dump would have skipped it too.
            if (dumpLocalizationKeyInfo == null)
            {
                val = GetValueFromComponent(field, comp);

                if (string.IsNullOrEmpty(val))
                    return;
                Debug.LogError("Can not find key for localizaion in dump = "
                    + comp.GetType().Name
                    + " field" + field.Name
                    + " This situation is possible if for some reason dupm was not made first."
                    + " Try Use initial value instead key  =  " + val
               );
            }
            else
            {
                val = dumpLocalizationKeyInfo.uniqueKey;
            }

            // Passes the key info and 0 to the interpreter. A null result leaves the field
            // untouched and logs the key.
            string localizedValue = TranslationInterpreter.instance.LocalizeKey(dumpLocalizationKeyInfo, 0);

            if (localizedValue != null)
                SetValueToComponent(field, comp, localizedValue);
            else
                Debug.LogError("No localilization for  key = " + val + " in dump = " + comp.GetType().Name + " field = " + field.Name);
        }

        /// <summary>
        /// Returns null when the type has no map or the field has no entry, since TryGetValue
        /// leaves the out value null.
        /// </summary>
        private LocalizationKeyInfo GetDumpLocalizationKeyForThisObjectSettingInInspector(Type compType, string fieldName)
        {
            Dictionary<string, LocalizationKeyInfo> fieldMap;
            bool compKeyMapExists = keyMap.TryGetValue(compType, out fieldMap);

            if (!compKeyMapExists)
                return null;

            LocalizationKeyInfo keyOrigin;
            fieldMap.TryGetValue(fieldName, out keyOrigin);

            return keyOrigin;
        }

        private void SetValueToComponent(FieldInfo field, Component comp, string value)
        {
            // Writes in the same type order that GetValueFromComponent reads. A field whose value
            // is null is left as is, so a null string field is not set.
            object fieldValue = field.GetValue(comp);




            if (fieldValue == null)
                return;

            if (fieldValue is Text)
            {
                (fieldValue as Text).text = value;
                return;
            }

            if (fieldValue is TextMeshPro)
            {
                (fieldValue as TextMeshPro).text = value;
                return;
            }

            if (fieldValue is TextMeshProUGUI)
            {
                (fieldValue as TextMeshProUGUI).text = value;
                return;
            }

            if (fieldValue is ILocalizedTextInspector)
            {
                (fieldValue as ILocalizedTextInspector).SetLocalizedText(value);
                return;
            }

            // Direct assignment works for string fields. For other field types SetValue throws,
            // and the exception is caught and logged.
            try {
                field.SetValue(comp, value);
            } catch (Exception e) {
                Debug.LogError ("Wrong value type for field = " + field.Name + " in componet  = " + comp.GetType().Name+ " wrong value is string value = " + value);
                Debug.LogException(e);
                if (comp != null)
                {
                    Debug.LogError ("For custom text rederer add support of inferface ILocalizedTextInspector to class comp = " + comp.GetType().Name);
                }
            }
        }
    }


    /// <summary>
    /// Passes an empty key to the base class, because the field's inspector text itself serves as
    /// the key. By default there is no context or plural form, and duplicate keys are allowed.
    /// </summary>
    public class TranslationKeyIsValueInInspector : BaseTranslationAttribute
    {
        // 'key' field in params lcoalized stirng, in field is untrslted string, and it translted is also it self
        public TranslationKeyIsValueInInspector(string context = null, string pluralForm = null, bool allowDuplicatedkey = true)
            : base(string.Empty, context, pluralForm, allowDuplicatedkey)
        {
        }
    }
}
