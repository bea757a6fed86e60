using CYDAVIK.ArtActivities.UI;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.DalneTia.Activities.V1;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Art.V1.PaintingPages
{
    /// <summary>
    /// Scene controller of the colouring pages: builds the model (the art toolbox's tools) and the
    /// page from the start-activity answer and its content bundle.
    /// </summary>
    public class PaintingPagesSceneController : DrawingSceneController
    {
        [SerializeField] private Image m_endDialogBlocker;

        private void Awake()
        {
            Init();
        }

        public void SetEndDialogBlocker(bool active)
        {
            if (m_endDialogBlocker != null)
            {
                m_endDialogBlocker.gameObject.SetActive(active);
            }
            else
            {
                Debug.LogError("endDialogBlocker was not found");
            }
        }

        /// <summary>
        /// The end of the drawing ends the activity on the server, as the other art activities do.
        /// </summary>
        public override float HandleOC(EndActivityOC command)
        {
            PaintingPagesActivityController.Find().HandleEndActivity();
            return 0f;
        }

        public void CreateModelAndDocumentUsingJSON(StartPaintingActivityPayload payload, AssetBundle contentBundle)
        {
            var model = new PaintingPagesModel();
            model.textureFillInfoContainer = ToolMasksController.Find().maskTextures;
            new CreateNewDrawingModelArtToolboxIC().InitDefaultTool(model);
            Facade.instance.SetNewModel(model);
            Facade.instance.Run(new PaintLoadDocumentFromPayloadIC(contentBundle, payload));
            Transmitter.instance.Send(new ArtActivityStartingSC());
        }
    }
}
