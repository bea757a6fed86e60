/*
 * Writes a SerializableObject tree as XML, in the layout XMLLoadingStrategy reads. ObjectToNode
 * turns each object into an element named after its type, with an id attribute and a namespace
 * attribute. It adds one attribute per public field or property whose value differs from a freshly
 * constructed instance. Nested objects and Dictionary<int, SerializableObject> values become child
 * elements, and Texture2D values are saved as separate files beside main.xml and referenced by
 * name. SaveObjectInFolder empties or creates the document directory before serializing, because
 * textures are written into it during conversion. GetDefaultObject caches one default instance per
 * type for the comparisons.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;
using UnityEngine;

namespace  CYDAVIK.Core.V1.Frameworks.Serialization
{
    /// <summary>
    /// XML Documents must have one single rootnode.
    /// so to represent an array in XML we will write this
    /// <Items> - this is root node
    /// <objtype id = "0"/>
    /// <objtype id = "0"/>
    /// <objtype id = "0"/>
    /// .. etc
    /// </Items>
    /// 
    /// To represent an instance of a non primitive type we just use a named node, then it's
    /// public fields are stored as attributes, or child node
    /// <Employee age = "25" id = "47"/>
    /// </summary>
    public class XMLSavingStrategy : SavingStrategy
    {
        public XMLSavingStrategy() : base()
        {
            // Texture files below are saved with this field, not with the folder type passed to
            // SaveObjectInFolder, so they go to persistent data unless the field is changed.
            documentFolderType = DocumentFolderType.PERSISTENT_DATA;
        }

        public override string SaveObjectInFolder(DocumentFolderType documentFolderType, string modelName, string subFolderName, string documentName, SerializableObject doc, ref string errorMessage)
        {
            try
            {
                // documentPath, used here for main.xml and for texture files during conversion, is
                // read after this call; converting without it writes textures to whatever path was
                // set last.
                InitCurentDocPath(documentFolderType, modelName, subFolderName, documentName);

                string filePath = Path.Combine(documentPath, "main.xml");
                // Clearing removes the previous main.xml and textures, so files of dropped fields
                // do not linger; it runs before conversion so that newly saved textures survive.
                if (FileSystem.instance.IsDirectoryExists(documentFolderType, documentPath))
                    FileSystem.instance.ClearDir(documentFolderType, documentPath);
                else
                    FileSystem.instance.CreateDirectory(documentFolderType, documentPath);

                string str = ConvertSerializebleObjectToString(doc);
                FileSystem.instance.SaveFile(documentFolderType, filePath, str, false);
                // null means success; string.Empty signals failure, with the details in
                // errorMessage.
                return null;
            }
            catch (Exception e)
            {
                if (null == e)
                {
                    errorMessage = "unknown error ";
                    return string.Empty;
                }
                errorMessage = e.GetType().Name + " : " + e.Message + " STACK : " + e.StackTrace;
                return string.Empty;
            }
        }
        /// <summary>
        /// The document holds only the object's element, with no XML declaration, and
        /// XmlTextWriter's defaults produce unindented text.
        /// </summary>
        public override string ConvertSerializebleObjectToString(SerializableObject obj)
        {
            XmlDocument doc = new XmlDocument();
            XmlNode node = ObjectToNode(obj, doc);
            doc.AppendChild(node);
            StringWriter sw = new StringWriter();
            XmlTextWriter xw = new XmlTextWriter(sw);
            doc.WriteTo(xw);
            return sw.ToString();
        }

        private XmlNode ObjectToNode(SerializableObject  obj, XmlDocument doc)
        {
            // The element name is the type's short name, and the namespace attribute supplies the
            // rest, matching how the loader recreates objects.
            XmlNode node = doc.CreateElement(obj.GetType().Name);
            // Fields are written before properties, and the id attribute is added at the start of
            // the property pass.
            AddAttibutesFromField(obj, node, doc);
            AddAttibutesFromProperty(obj, node, doc);
            XmlAttribute attr = doc.CreateAttribute("namespace");
            attr.Value = obj.GetType().Namespace;
            node.Attributes.Append(attr);
            return node;
        }

 
        private void AddAttibutesFromField(SerializableObject obj, XmlNode node, XmlDocument doc)
        {
            // GetFields returns public fields only, so private state is not saved.
            FieldInfo[] fields = obj.GetType().GetFields();
            object defaultObj = GetDefaultObject(obj.GetType());
            foreach (FieldInfo fieldInfo in fields)
            {
                //id allready added as attribute
                if (fieldInfo.Name == "id")
                {
                    continue;
                }
                //skip field if NoSerialization attribute declared
                object[] attrs = fieldInfo.GetCustomAttributes(typeof(NoSerialization), true);
                if (attrs.Length > 0)
                {
                    continue;
                }
                object value = fieldInfo.GetValue(obj);
                // Null values are omitted, so on load the field keeps whatever the new object's
                // constructor set.
                if(null == value)
                {
                    continue;
                }
                // A texture is stored by name only; an unnamed one is renamed to objId_ plus the
                // object's id, for example objId_12, which changes the live texture's name, and is
                // then written as its own file under documentPath.
                if (value is Texture2D)
                {
                    Texture2D texture = value as Texture2D;
                    XmlAttribute attr = doc.CreateAttribute(fieldInfo.Name);
                    if (string.IsNullOrEmpty(texture.name))
                    {
                        texture.name = "objId_" + obj.id;
                    }
                    attr.Value = texture.name;
                    node.Attributes.Append(attr);
                    FileSystem.instance.SaveTextureToCurrentDocument(texture, documentFolderType, documentPath, texture.name);
                }
                else if(value is SerializableObject)
                {
                    // A nested object becomes a child element without the field's name; the loader
                    // adds it back through Add like any other child.
                    XmlNode childNode = ObjectToNode(value as SerializableObject, doc);
                    node.AppendChild(childNode);
                }else if(value is Dictionary<int, SerializableObject>)
                {
                    // Only the dictionary's values are written, as child elements in enumeration
                    // order; the int keys are not saved.
                    AddChildList(value as Dictionary<int, SerializableObject>, node, doc);
                }
                else
                {
                    //serialize only if value not defoult for removing unusedable  duplicates 
                    if (!value.Equals(fieldInfo.GetValue(defaultObj)))
                    {
                        // Reached only when Equals reports a difference from the default instance:
                        // an int field that is 0 on both is left out, and the loader then keeps
                        // that field at its constructor value. A registered converter formats the
                        // value with the invariant culture.
                        CustomTypeConverter customConverter = CustomTypeDescriptor.GetCustomConverter(fieldInfo.FieldType);
                        if(null != customConverter)
                        {
                            //serialize collection only if not empty 
                            ICollection collection = null;
                            if (fieldInfo.GetValue(obj) is ICollection)
                                collection = fieldInfo.GetValue(obj) as ICollection;
                            // A collection is written only when it has items; a non-collection
                            // value with a converter is always written.
                            if(null == collection || (collection.Count > 0))
                            {
                                string str = (string)customConverter.ConvertTo(null, CultureInfo.InvariantCulture, fieldInfo.GetValue(obj), typeof(string));
                                if (null != str || str.Length > 0)
                                {
                                    XmlAttribute attr = doc.CreateAttribute(fieldInfo.Name);
                                    attr.Value = str;
                                    node.Attributes.Append(attr);
                                }
                            }
                        }
                        else
                        {
                            // Without a converter, the value's ToString is used, which formats
                            // with the current culture rather than the invariant one.
                            XmlAttribute attr = doc.CreateAttribute(fieldInfo.Name);
                            attr.Value = fieldInfo.GetValue(obj).ToString();
                            node.Attributes.Append(attr);
                        }
                    }
                }
            }
        }
        private void AddAttibutesFromProperty(SerializableObject obj, XmlNode node, XmlDocument doc)
        {
            // id is written for every object, even when it equals the default, and it is skipped
            // in both member loops so that it appears once.
            XmlAttribute attr = doc.CreateAttribute("id");
            attr.Value = obj.id.ToString();
            node.Attributes.Append(attr);
            // Public properties are treated exactly like fields, including the default comparison
            // and the texture handling.
            PropertyInfo[] propertyInfo = obj.GetType().GetProperties();
            object defaultObj = GetDefaultObject(obj.GetType());
            foreach (PropertyInfo property in propertyInfo)
            {
                //id allready added as attribute
                if (property.Name == "id")
                {
                    continue;
                }
                object[] attrs = property.GetCustomAttributes(typeof(NoSerialization), true);
                if (attrs.Length > 0)
                {
                    continue;
                }
                object value = property.GetValue(obj, null);
                if (null == value)
                {
                    continue;
                }
                if (value is Texture2D)
                {
                    Texture2D texture = value as Texture2D;
                    XmlAttribute attrTexture = doc.CreateAttribute(property.Name);
                    if (string.IsNullOrEmpty(texture.name))
                    {
                        texture.name = "objId_" + obj.id;
                    }
                    attrTexture.Value = texture.name;
                    node.Attributes.Append(attrTexture);
                    FileSystem.instance.SaveTextureToCurrentDocument(texture, documentFolderType, documentPath, texture.name);
                }
                else if (value is SerializableObject)
                {
                    XmlNode childNode = ObjectToNode(value as SerializableObject, doc);
                    node.AppendChild(childNode);
                }
                else if (value is Dictionary<int, SerializableObject>)
                {
                    AddChildList(value as Dictionary<int, SerializableObject>, node, doc);
                }
                else
                {
                    //serialize only if value not defoult for removing unusedable  duplicates 
                    if (!value.Equals(property.GetValue(defaultObj, null)))
                    {
                        CustomTypeConverter customConverter = CustomTypeDescriptor.GetCustomConverter(property.PropertyType);
                        if (null != customConverter)
                        {
                            //serialize collection only if not empty 
                            ICollection collection = null;
                            if (property.GetValue(obj, null) is ICollection)
                                collection = property.GetValue(obj, null) as ICollection;
                            if (null == collection || (collection.Count > 0))
                            {
                                string str = (string)customConverter.ConvertTo(null, CultureInfo.InvariantCulture, property.GetValue(obj, null), typeof(string));
                                if (null != str || str.Length > 0)
                                {
                                    XmlAttribute attrCustom = doc.CreateAttribute(property.Name);
                                    attrCustom.Value = str;
                                    node.Attributes.Append(attrCustom);
                                }
                            }
                        }
                        else
                        {
                            XmlAttribute attrStrong = doc.CreateAttribute(property.Name);
                            attrStrong.Value = property.GetValue(obj, null).ToString();
                            node.Attributes.Append(attrStrong);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each value recurses through ObjectToNode, so nested dictionaries and objects are written
        /// to any depth.
        /// </summary>
        private void AddChildList(Dictionary<int, SerializableObject> dict, XmlNode node, XmlDocument doc)
        {
            foreach (SerializableObject item in dict.Values)
            {
                XmlNode childNode = ObjectToNode(item, doc);
                node.AppendChild(childNode);

            }
        }

        public override object GetDefaultObject(Type type)
        {
            // One instance per type is created with its parameterless constructor and reused
            // across calls; if creation throws, the error is logged, nothing is cached, and the
            // lookup below finds no entry for the type.
            if (!m_defautObjects.ContainsKey(type))
            {
                try
                {
                    object obj = Activator.CreateInstance(type);
                    m_defautObjects.Add(type, obj);
                }
                catch (Exception)
                {
                    Debug.LogError("Can not create instance of type type = " + type + " May be you need public constuctor by default");
                }
            }
            return m_defautObjects[type];
        }
    }
}
