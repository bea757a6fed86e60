using System;
using System.Collections.Generic;
using System.IO;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Frameworks.Serialization
{
    /// <summary>
    /// Base of the document savers: finds the document folder and keeps one default instance per
    /// type, so members still at their default value need not be written.
    /// </summary>
    public abstract class SavingStrategy
    {
        protected DocumentFolderType documentFolderType;

        /// <summary>
        /// The folder of the document being saved, relative to the folder type's root.
        /// </summary>
        protected string documentPath;

        protected Dictionary<Type, object> m_defautObjects = new Dictionary<Type, object>();

        protected SavingStrategy()
        {
        }

        /// <summary>
        /// Returns null on success and string.Empty with errorMessage set on failure.
        /// </summary>
        public abstract string SaveObjectInFolder(DocumentFolderType documentFolderType, string modelName, string subFolderName,
            string documentName, SerializableObject doc, ref string errorMessage);

        public abstract string ConvertSerializebleObjectToString(SerializableObject obj);

        public abstract object GetDefaultObject(Type type);

        /// <summary>
        /// Sets documentPath to modelName/subFolderName/documentName, skipping empty parts.
        /// </summary>
        protected void InitCurentDocPath(DocumentFolderType documentFolderType, string modelName, string subFolderName, string documentName)
        {
            this.documentFolderType = documentFolderType;
            documentPath = string.Empty;
            foreach (var part in new[] { modelName, subFolderName, documentName })
            {
                if (!string.IsNullOrEmpty(part))
                {
                    documentPath = Path.Combine(documentPath, part);
                }
            }
        }
    }
}
