using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// A facade living on its own persistent object, for services (such as the audio player) that
    /// keep their model across scenes apart from the scene's facade.
    /// </summary>
    public class MonoFacade : MonoBehaviour
    {
        private const string CONTAINER_NAME = "MonoFacade";

        private static MonoFacade m_instance;

        public static MonoFacade instance
        {
            get { return m_instance; }
        }

        public Model CurrentModel { get; set; }

        /// <summary>
        /// Returns the existing facade or makes one that survives scene loads.
        /// </summary>
        public static MonoFacade Create()
        {
            if (m_instance != null)
            {
                return m_instance;
            }
            var container = new GameObject(CONTAINER_NAME);
            DontDestroyOnLoad(container);
            return container.AddComponent<MonoFacade>();
        }

        private void Awake()
        {
            m_instance = this;
        }

        /// <summary>
        /// Runs the command on the current model; its output commands go to the scene's view.
        /// </summary>
        public List<OutputCommand> EvaluateInputCommand(InputCommand command)
        {
            var output = CurrentModel != null ? CurrentModel.EvaluateInputCommand(command) : command.Invoke(null);
            foreach (var outputCommand in output)
            {
                if (outputCommand is UpdateModelOC)
                {
                    CurrentModel = ((UpdateModelOC)outputCommand).model;
                }
            }
            if (View.instance != null)
            {
                View.instance.AddCommands(output);
            }
            return output;
        }
    }
}
