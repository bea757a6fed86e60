/*
 * On activity start, creates the art toolbox under the configured parent and sets which tool modes
 * and drawing modes are on. It also enables the done button and points the active tool view at the
 * activity camera.
 */
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.ArtActivities.UI;
using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.Core.V1.Doodle;

namespace CYDAVIK.Art.V1.FreeDraw
{
    public class FreeDrawToolboxController : MonoBehaviour, IMonoListener<StartActivityOC>
    {
        [SerializeField]
        private GameObject m_parentToolbox;

        public float HandleOC(StartActivityOC command)
        {
            InitArtToolbox();
            return 0;
        }

        private void InitArtToolbox()
        {
            ArtToolBox artToolBox = ArtToolBox.Create(m_parentToolbox.transform);
            artToolBox.InitToolModes(true, false, true, true);
            artToolBox.SetDrawingModeForDrawTool(false, true, false);
            artToolBox.SetDrawingModeForTextTool(false, false, false);
            artToolBox.SetDrawingModeForLineTool(false, true, false);
            artToolBox.SetDrawingModeForShapeTool(false, true, false);
            artToolBox.doneButtonEnable = true;
            artToolBox.isTapOnCenterOfTool = false;
            // Runs after all mode settings above, so initialisation sees them.
            artToolBox.Initialize();

            // ActivityCameraController.Find must return a controller here, as its camera is handed
            // to the tool view.
            ActiveToolView.instance.SetCamera(ActivityCameraController.Find().getCamera);
        }
    } // end of class FreeDrawToolboxController

} // end of namespace CYDAVIK.Art.V1.FreeDraw
