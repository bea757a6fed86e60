/*
 * Runs the end-of-activity sequence and reopens the done button afterwards. On EndActivityOC it
 * slides its own rect back to the anchor origin, turns on the blocker image and opens the art
 * activity end dialog as a modal. Cancelling or closing either confirmation modal lowers the scene
 * controller's end-dialog blocker and runs a dialog-closed command that carries a
 * PaintByEndDrawingOC. That is the type this component's second handler listens for, which
 * re-enables the side tray's done button.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.ArtActivities.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using CYDAVIK.Core.Synapse.V1;
using DG.Tweening;
using CYDAVIK.Core.V1.UI;

namespace CYDAVIK.Art.V1.PaintByMVC
{
    public class LayerViewParent : MonoBehaviour, IMonoListener<EndActivityOC>, IMonoListener<PaintByEndDrawingOC>
    {
        [SerializeField]
        Image m_blocker;

        public float HandleOC(EndActivityOC command)
        {
            // The rect animated here is this component's own; DOTween tweens its anchored position
            // to zero over 0.5 seconds.
            RectTransform doneButton = GetComponent<RectTransform>();
            doneButton.DOAnchorPos(Vector2.zero, 0.5f);
            m_blocker.enabled = true;

            ShowEndDialog();
            return 0;
        }
            
        public float HandleOC(PaintByEndDrawingOC command)
        {
            // Enables the side tray's done button again once an end dialog has closed.
            FindObjectOfType<SideTray>().EnableButtonDone();

            return 0;
        }

        void ShowEndDialog()
        {
            var modalSystem = UILayer.Find();
            var paintBySceneController = FindObjectOfType<PaintBySceneController>();

            // Raised before the dialog opens; OnCloseEndDialogs lowers it again.
            paintBySceneController.SetEndDialogBlocker(true);

            var artActivityEndDialog = EndDialog.ArtActivityEndDilaog.Create(modalSystem, true);

            // ########## Dialog listeners ###########
            artActivityEndDialog.Cancel = OnCloseEndDialogs;
            // The cancel path and both confirmation-close paths share one handler, so each ends
            // the same way.
            artActivityEndDialog.ClosePrintConfirmationModal = OnCloseEndDialogs;
            artActivityEndDialog.CloseSaveConfirmationModal = OnCloseEndDialogs;

            modalSystem.ShowModal(artActivityEndDialog);
            artActivityEndDialog.Show();
        }

        void OnCloseEndDialogs()
        {
            var paintBySceneController = FindObjectOfType<PaintBySceneController>();
            paintBySceneController.SetEndDialogBlocker(false);
            EndDialog.DialogClosedIC dialogClosedIc = new EndDialog.DialogClosedIC(new OutputCommand[] { new PaintByEndDrawingOC() });
            Facade.instance.Run(dialogClosedIc);
        }
    }
}
