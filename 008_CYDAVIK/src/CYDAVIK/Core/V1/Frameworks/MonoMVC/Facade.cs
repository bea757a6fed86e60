using System.Collections.Generic;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// The entry point of the framework: runs input commands against the current model and hands
    /// their output commands to the current view, which plays them over the next frames.
    /// </summary>
    public class Facade
    {
        /// <summary>
        /// The sample scenes build their model and document in code instead of loading them from
        /// streaming assets; no sample documents ship with the app.
        /// </summary>
        public static bool testCreateModelAndDocumentFromCode = true;

        private static Facade m_instance;

        private Model m_currentModel;
        private View m_currentView;
        private SceneController m_currentController;

        public static Facade instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new Facade();
                }
                return m_instance;
            }
        }

        public Model currentModel
        {
            get { return m_currentModel; }
        }

        /// <summary>
        /// The view set for the facade, else the last view that woke.
        /// </summary>
        public View currentView
        {
            get { return m_currentView != null ? m_currentView : View.instance; }
        }

        public SceneController currentController
        {
            get { return m_currentController; }
        }

        public void SetNewModel(Model model)
        {
            m_currentModel = model;
        }

        public void SetNewView(View view)
        {
            m_currentView = view;
        }

        public void SetNewController(SceneController controller)
        {
            m_currentController = controller;
        }

        /// <summary>
        /// Runs the command on the current model (or on none before a model exists). A model
        /// change among the output commands takes effect at once, so the next command runs on the
        /// new model; the output commands go to the view's queue.
        /// </summary>
        public void Run(InputCommand command)
        {
            var output = m_currentModel != null ? m_currentModel.EvaluateInputCommand(command) : command.Invoke(null);
            HandleOutput(output);
        }

        private void HandleOutput(List<OutputCommand> output)
        {
            foreach (var outputCommand in output)
            {
                var updateModel = outputCommand as UpdateModelOC;
                if (updateModel != null)
                {
                    SetNewModel(updateModel.model);
                }
            }
            var view = currentView;
            if (view != null)
            {
                view.AddCommands(output);
            }
        }

        /// <summary>
        /// Forgets the model, view and controller of the finished activity, releasing the
        /// document history and the commands not played yet.
        /// </summary>
        public void Release()
        {
            if (m_currentModel != null && m_currentModel.activeDocument != null)
            {
                m_currentModel.activeDocument.ReleaseHistory();
            }
            var view = currentView;
            if (view != null)
            {
                view.ClearCommandQueue();
            }
            m_currentModel = null;
            m_currentView = null;
            m_currentController = null;
        }
    }
}
