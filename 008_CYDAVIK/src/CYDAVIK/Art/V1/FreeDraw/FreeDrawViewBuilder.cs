/*
 * Builds the free-draw view and runs its end-of-activity flow. BuildNewDocument lets the base
 * builder set up the document, then moves the drawing-surface parent under the scene's layer set.
 * An EndActivityOC opens the end dialog and raises a scene blocker. Each of the dialog's three
 * close paths lowers the blocker and runs a DialogClosedIC that wraps a FreeDrawEndDrawingOC, and
 * the FreeDrawEndDrawingOC handler enables the toolbox done button.
 */
using CYDAVIK.Art.V1.Dots;
using CYDAVIK.Art.V1.EndDialog;
using CYDAVIK.ArtActivities.UI;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.UI;
using UnityEngine;

namespace CYDAVIK.Art.V1.FreeDraw
{
    public class FreeDrawViewBuilder : DrawingViewBuilder, IMonoListener<EndActivityOC>
    {
        [SerializeField] private GameObject m_parentForDrawingSurface;
        public override void BuildNewDocument(Document docBase)
        {
            // The `as` cast yields null for a document of any other type, and that null is what
            // the base builder then receives.
            var freeDrawDocument = docBase as FreeDrawDocument;
            base.BuildNewDocument(freeDrawDocument);
            InsertDrawingSurface();
        }

        public float HandleOC(EndActivityOC command)
        {
            ShowEndDialog();
            return 0;
        }

        public float HandleOC(FreeDrawEndDrawingOC command)
        {
            ArtToolBox.Find().doneButtonEnable = true;
            return 0;
        }

        void ShowEndDialog()
        {
            UILayer uiLayer = UILayer.Find();
            var sceneController = FindObjectOfType<FreeDrawSceneController>();
            // The blocker is raised before the dialog appears and lowered only in
            // OnCloseEndDialogs, so every close path must route there.
            sceneController.SetEndDialogBlocker(true);
            ArtActivityEndDilaog endDialog = ArtActivityEndDilaog.Create(uiLayer, true);
            // Cancel and the print and save confirmation closes share one handler, so every way
            // out of the dialog releases the blocker and emits the end-drawing command.
            endDialog.Cancel = OnCloseEndDialogs;
            endDialog.ClosePrintConfirmationModal = OnCloseEndDialogs;
            endDialog.CloseSaveConfirmationModal = OnCloseEndDialogs;
            uiLayer.ShowModal(endDialog);
            endDialog.Show();
        }

        void OnCloseEndDialogs()
        {
            var sceneController = FindObjectOfType<FreeDrawSceneController>();
            sceneController.SetEndDialogBlocker(false);
            DialogClosedIC dialogClosed = new DialogClosedIC(new FreeDrawEndDrawingOC());
            Facade.instance.Run(dialogClosed);
        }
        
        private System.Collections.IEnumerator ShowGameOverMessage(CYDAVIK.Puzzles.V1.UI.GameOverModal gmModal)
        {
            yield return new WaitForSeconds(.3f);
            UILayer.Find().modalCanvas.SetActive(true);
            gmModal.Show();
        }

        private void InsertDrawingSurface()
        {
            LayerViewSet LayerSet = FindObjectOfType<LayerViewSet>();

            // Without a layer set in the scene, the surface keeps its current parent.
            if (LayerSet != null)
            {
                m_parentForDrawingSurface.transform.SetParent(LayerSet.transform);
                // After reparenting, the surface is counted in childCount, so childCount - 1 puts
                // it last in hierarchy order. For example, with four children including itself, it
                // gets index 3.
                m_parentForDrawingSurface.transform.SetSiblingIndex(LayerSet.transform.childCount - 1);
            }
        }
    }
}
