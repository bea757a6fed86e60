/*
 * Slide-out panel for choosing a shape tool; it also manages the ShapeFrame that shows the chosen
 * shape. Choosing a shape sends SelectToolIC with the button's index. The panel then creates a
 * ShapeFrame if none is found, or tells the existing one to UpdateShape. CreateShape subscribes
 * the frame's ButtonSet to SetActiveButtonDone and its OnDeleteFrame to clearing the highlight
 * frames. Create, Find and the show/hide setup follow the same pattern as the other toolbox
 * panels.
 */
using UnityEngine;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Settings;


namespace CYDAVIK.ArtActivities.UI
{
	public class ShapePanel : ArtToolBoxPanelBase
	{
		private const string PREFAB_NAME_TABLET     = "ShapePanelTablet";
		private const string PREFAB_NAME_PHONE      = "ShapePanelPhone";

		private const string CONTAINER_NAME_TABLET  = "ShapePanelTablet";
		private const string CONTAINER_NAME_PHONE   = "ShapePanelPhone";

		private string m_openShapePanelTweenId      = "openShapePanel";
		private string m_closeShapePanelTweenId     = "closeShapePanel";


		[SerializeField]
		GameObject[] m_shapesList;

		[SerializeField]
		GameObject[] m_shapeFrameList;
			
		/// <summary>
		/// Holds only a frame that this panel's CreateShape built; UpdateShapeColor does nothing
		/// while it is null.
		/// </summary>
		ShapeFrame m_shape;

		int m_currentShapeId = 0;
		
		
        public static ShapePanel Create(Transform parent)
        {
            string path       = PREFAB_NAME_TABLET;
            string containerName = CONTAINER_NAME_TABLET;
            if (QualityManager.GetDeviceType() == HandheldType.PHONE)
            {
                path          = PREFAB_NAME_PHONE;
                containerName = CONTAINER_NAME_PHONE;
            }
            GameObject container       = GameObject.Instantiate(Resources.Load(path)) as GameObject;
            container.name             = containerName;
            container.transform.SetParent(parent, false);
            ShapePanel panel              = container.GetComponent<ShapePanel>();
            return panel;
        }


        public static ShapePanel Find()
        {
            string containerName = CONTAINER_NAME_TABLET;
            if (QualityManager.GetDeviceType() == HandheldType.PHONE)
            {

                containerName = CONTAINER_NAME_PHONE;
            }

            // Inactive objects are not found, so this returns null while the panel is hidden.
            GameObject container = GameObject.Find(containerName);
            ShapePanel panel      = null;
            if (container != null)
            {
                panel = container.GetComponent<ShapePanel>();
            }

            return panel;
        }


		#region MonoBehaviour Methods
        public override void Awake()
		{
            base.Awake();

			setTweenIds(m_openShapePanelTweenId, m_closeShapePanelTweenId);
			
			ClearSelectedToolFrame();
			
		}


		public override void Start()
		{
            base.Start();

            this.gameObject.SetActive (false);
        }


        public override void OpenPanel()
        {
            base.OpenPanel();
        }


        public override void ClosePanel()
        {
            base.ClosePanel();
        }
		#endregion


		public void ClearSelectedToolFrame()
		{
			foreach (var frame in m_shapeFrameList)
			{
				frame.SetActive(false);
			}
		}


        #region Listeners
        public void OnButtonShapeClick(GameObject sender)
		{
			// An unknown sender gives -1, and that -1 is sent as the shape tool id.
			m_currentShapeId = System.Array.IndexOf(m_shapesList, sender);
			
			Facade.instance.Run(new SelectToolIC(m_currentShapeId));
			
			// A frame is created only when none is found; otherwise the existing frame redraws for
			// the new tool.
			if (ShapeFrame.Find() == null)
			{
				CreateShape ();
			}
			else
			{
				ShapeFrame.Find().UpdateShape();
			}
			
			ClosePanel();
		}
        #endregion
		
		
		public void UpdateTool(int toolId)
		{		
			m_currentShapeId = toolId;

			// Besides highlighting, this can create a ShapeFrame, because SetShapeFrame spawns one
			// for the matching id when none exists.
			SetShapeFrame (m_currentShapeId);
		}
		
		
		public void UpdateShapeColor()
		{
			if (m_shape != null)
			{
				m_shape.Draw();
			}
		}
		
		/// <summary>
		/// An id outside the frame list, such as -1, turns every frame off and creates nothing.
		/// </summary>
		void SetShapeFrame(int shapeId)
		{
			for(var i=0; i<m_shapeFrameList.Length; i++)
			{
				if (i == shapeId)
				{
					m_shapeFrameList[i].SetActive(true);
					if (ShapeFrame.Find() == null)
					{
						CreateShape ();
					}
				}
				else
				{
					m_shapeFrameList[i].SetActive(false);
				}
			}
		}
		
		/// <summary>
		/// Runs when the ShapeFrame raises ButtonSet. It enables the toolbox's done button,
		/// reselects the current shape, creates or refreshes the frame, and closes the panel.
		/// </summary>
		void SetActiveButtonDone()
		{
			ArtToolBox toolbox = ArtToolBox.Find();
			if(!toolbox.doneButtonEnable)
			{
				toolbox.doneButtonEnable = true;
			}
			
			Facade.instance.Run(new SelectToolIC(m_currentShapeId));
			if(ShapeFrame.Find() == null)
			{
				CreateShape ();
			}
			else
			{
				ShapeFrame.Find().UpdateShape();
			}

			ClosePanel ();
		}
		
		void CreateShape()
		{
			// Parented to the panel's parent, so the frame is a sibling and stays active when the
			// panel deactivates itself.
			m_shape = ShapeFrame.Create(transform.parent, ArtToolBox.Find().ShapeFrameObject);
			m_shape.Init();
			// Each newly created frame gets its own subscriptions; the handlers are added once for
			// each CreateShape call.
			m_shape.ButtonSet += SetActiveButtonDone;
			m_shape.OnDeleteFrame += ClearSelectedToolFrame;
		}			
	}
}
