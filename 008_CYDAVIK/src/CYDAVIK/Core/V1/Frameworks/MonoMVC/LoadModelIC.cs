/*
 * Reads a model of m_modelType through Loader from the initialdocs/model document of the given
 * folder type. When nothing comes back, it falls back to a fresh default instance. Either way it
 * names the model after m_modelName and returns that model's start commands, so the caller gets
 * everything needed to show it.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.Serialization;
using UnityEngine;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// Loads a model from modelName/initialdocs/model in the folder and makes it current. A model
    /// with no saved file starts from its defaults. Not kept in history.
    /// </summary>
    public class LoadModelIC : InputCommand
    {
        public const string INITIAL_DOCS_FOLDER = "initialdocs";
        public const string MODEL_DOCUMENT_NAME = "model";

        private DocumentFolderType m_folderType;
        private string m_modelName;
        private Type m_modelType;

        public LoadModelIC(DocumentFolderType folderType, string modelName, Type modelType)
        {
            m_folderType = folderType;
            m_modelName = modelName;
            m_modelType = modelType;
        }

        public override bool IsCommandForHistory()
        {
            return false;
        }

        public override string ToString()
        {
            return string.Format("{0}:{1}", GetType().Name, m_modelName);
        }

        protected override List<OutputCommand> Execute(Model modelOld)
        {
            string errorMessage = null;
            var model = Loader.instance.LoadObjectInFolder(m_folderType, m_modelName, INITIAL_DOCS_FOLDER, MODEL_DOCUMENT_NAME,
                ref errorMessage, m_modelType) as Model;
            // Both a failed load and a loaded object that is not a Model end here, since the as
            // cast turns a wrong type into null.
            if (model == null)
            {
                Debug.LogWarning("No saved model " + m_modelName + ", starting a new " + m_modelType.Name);
                // Activator needs m_modelType to be a Model with a public parameterless
                // constructor; otherwise this call or the cast throws.
                model = (Model)Activator.CreateInstance(m_modelType);
            }
            // The name is set on loaded and new models alike, so it always equals the requested
            // name.
            model.name = m_modelName;
            return model.GetStartModelCommands();
        }
    }
}
