/*
 * Rebuilds a SerializableObject tree from XML text. LoadObjectInFolder reads the document's
 * main.xml and passes the text to LoadByFileContent, which parses it and recurses through
 * LoadObjectFromNode. Each element becomes an object, either created from its tag and namespace
 * attribute or loaded from the file its import attribute names. Its attributes are copied onto
 * public fields or properties by reflection, and its child elements and the files of an
 * importChild directory are appended through Add. Exceptions from parsing or reflection below
 * surface only in LoadObjectInFolder's catch.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using System;
using System.Collections.Generic;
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
    public class XMLLoadingStrategy : LoadingStrategy
    {
        public XMLLoadingStrategy() : base()
        {
        }
        /// <summary>
        /// Empty or null text logs an error and returns null; malformed XML makes LoadXml throw,
        /// and that exception is not caught here.
        /// </summary>
        public SerializableObject LoadByFileContent(DocumentFolderType documentFolderType, string fileContent)
        {
            if (string.IsNullOrEmpty(fileContent))
            {
                Debug.LogError("can not read xml fileName  = " + fileContent);
                return null;
            }
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(fileContent);
            // The document's first node is taken as root, so the object element must come first in
            // the text; files written by XMLSavingStrategy contain only that element.
            XmlNode root = doc.FirstChild;
            if (null == root)
            {
                Debug.LogError("can not find root node in xml fileName  = " + fileContent);
                return null;
            }
            return LoadObjectFromNode(documentFolderType, root);
        }
        /// <summary>
        /// Used for import and importChild, so imported files are read from the same folder type as
        /// the document that refers to them.
        /// </summary>
        public SerializableObject LoadFromFileByFileName(DocumentFolderType documentFolderType, string fileName)
        {
            string fileContent = FileSystem.instance.GetFileContent(documentFolderType, fileName);
            return LoadByFileContent(documentFolderType, fileContent);
        }
        private SerializableObject LoadObjectFromNode(DocumentFolderType documentFolderType, XmlNode node)
        {
            // The namespace attribute lets CreateObjectByTagName resolve the tag; it is ignored
            // when the node imports its object from a file.
            string nameSpace = null;
            if (null != node.Attributes["namespace"] && null != node.Attributes["namespace"].Value)
            {
                nameSpace = node.Attributes["namespace"].Value;
            }
            SerializableObject obj = null;
            // The imported file supplies the object itself; this node's own attributes and
            // children are then applied on top of it, so they override or extend what the file
            // contained.
            if (null != node.Attributes["import"] && null != node.Attributes["import"].Value)
            {
                string fileName = node.Attributes["import"].Value;
                obj = LoadFromFileByFileName(documentFolderType, fileName);
                if(obj == null)
                {
                    Debug.LogError("Try import node " + node.Name + " from file=" + fileName + "but failfull node is " + node);
                }
            }
            else
            {
                obj = CreateObjectByTagName(node.Name, nameSpace);
            }
            // A failed creation or import drops this node and its whole subtree; the caller logs
            // it as a null child.
            if (null == obj)
            {
                return null;
            }
            // Attributes are copied before importChild is read below, because obj.importChild
            // holds the directory name only once the attribute has been assigned.
            LoadAttributesToObjectFromNode(documentFolderType, obj, node);
            //search for children of this node
            if (node.HasChildNodes)
            {
                // i counts every child node, failed or not, so the logged index is the position in
                // ChildNodes.
                int i = 0;
                foreach (XmlNode childNode in node.ChildNodes)
                {
                    SerializableObject childObj = LoadObjectFromNode(documentFolderType, childNode);
                    if (null != childObj)
                        obj.Add(childObj);
                    else
                        Debug.LogError("[XMLLOADER ERROR]: Can not add child to object " + obj.name + " in object whith type " + obj.GetType().Name + "because child is null XML child index is " + i );

                    i++;
                }
            }
            if (null != node.Attributes["importChild"])
            {
                // Each file in the named directory is loaded as a separate document and appended
                // after the inline children.
                List<string> fileNames = FileSystem.instance.GetFileNamesInDirectory(documentFolderType, obj.importChild);
                foreach (string name in fileNames)
                {
                    SerializableObject childObj = LoadFromFileByFileName(documentFolderType, name);
                    if (null != childObj)
                        obj.Add(childObj);
                    else
                        Debug.LogError("[XMLLOADER ERROR]: Can not add child to object " + obj.name + " in object whith type " + obj.GetType().Name + "because child is null. Try load child from file childFileName= "+ name);
                }
            }
            return obj;
        }
        private void LoadAttributesToObjectFromNode(DocumentFolderType documentFolderType, SerializableObject obj, XmlNode node)
        {
            Type objectType = obj.GetType();
            foreach (XmlAttribute attr in node.Attributes)
            {
                // Only namespace is skipped, so id, import and importChild must each match a
                // public field or property of the object, or an error is logged.
                if (attr.Name == "namespace")
                    continue;
                // A public field takes precedence over a property of the same name; converting the
                // text is left to SetValueFromField and SetValueFromProperty.
                FieldInfo fi = objectType.GetField(attr.Name);
                if (null != fi)
                {
                    SetValueFromField(obj, fi, attr.Name, attr.Value);
                }
                else
                {
                    PropertyInfo pi = objectType.GetProperty(attr.Name);
                    if (null != pi)
                    {
                        SetValueFromProperty(obj, pi, attr.Name, attr.Value);
                    }
                    else
                    {
                        string id = "id not set";
                        if (null != node.Attributes["id"])
                            id = node.Attributes["id"].Value;

                        Debug.LogError("[XMLLOADER ERROR]: Can not find public field with name=\"" + attr.Name + "\" in object whith type=\"" + obj.GetType().Name + "\" id = \"" + id + "\"");
                    }
                }
            }
        }
        /// <summary>
        /// errorMessage is set only when an exception escapes; a null result from empty content
        /// leaves it unchanged.
        /// </summary>
        public override SerializableObject LoadObjectInFolder(DocumentFolderType documentFolderType, string modelName, string subFolderName, string documentName, ref string errorMessage, Type recomendedType)
        {
            SerializableObject doc = null;
            try
            {
                InitCurentDocPath(documentFolderType, modelName, subFolderName, documentName);

                // documentPath is read after InitCurentDocPath is called with the same arguments;
                // the object itself is always read from main.xml inside it.
                string filePath = Path.Combine(documentPath, "main.xml");
                string fileContent = FileSystem.instance.GetFileContent(documentFolderType, filePath);
                doc = LoadByFileContent(documentFolderType, fileContent);
                return doc;

            }
            catch (Exception e)
            {
                errorMessage = e.GetType().Name + " : " + e.Message + " STACK : " + e.StackTrace;
                Debug.LogError("[XMLLOADER ERROR] " + errorMessage);
            }
            return null;
        }
    }
}
