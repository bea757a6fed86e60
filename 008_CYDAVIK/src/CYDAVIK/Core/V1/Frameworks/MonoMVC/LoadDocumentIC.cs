using System;
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.Serialization;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// Loads a document of the current model from modelName/initialdocs/documentName in the
    /// folder, makes it active and starts the activity on it. A missing or unreadable document
    /// gives a message instead. Not kept in history.
    /// </summary>
    public class LoadDocumentIC : InputCommand
    {
        private DocumentFolderType m_folderType;
        private string m_documentName;
        private Type m_documentType;

        public LoadDocumentIC(DocumentFolderType folderType, string documentName, Type documentType)
        {
            m_folderType = folderType;
            m_documentName = documentName;
            m_documentType = documentType;
        }

        public override bool IsCommandForHistory()
        {
            return false;
        }

        public override string ToString()
        {
            return string.Format("{0}:{1}", GetType().Name, m_documentName);
        }

        protected override List<OutputCommand> Execute(Model model)
        {
            string errorMessage = null;
            var document = Loader.instance.LoadObjectInFolder(m_folderType, model.name, LoadModelIC.INITIAL_DOCS_FOLDER, m_documentName,
                ref errorMessage, m_documentType) as Document;
            if (document == null || !m_documentType.IsInstanceOfType(document))
            {
                var result = new List<OutputCommand>();
                result.Add(new ShowMessageOC("Can not load document", m_documentName + " " + errorMessage));
                return result;
            }
            document.InitHistory();
            model.activeDocument = document;
            return new StartActivityIC().Invoke(model);
        }
    }
}
