/*
 * Slide-out panel for choosing a line style. Create loads the tablet or phone prefab from
 * Resources and renames the instance so Find can locate it. A button click sends SelectToolIC with
 * the button's array index and closes the panel. UpdateTool and UpdateColor let outside code show
 * the model's current tool and colour by highlighting one frame and tinting every line image.
 * Awake sets this panel's own tween ids and clears the frames; Start deactivates the object so the
 * panel begins hidden.
 */
using UnityEngine;
using CYDAVIK.Core.V1.Doodle;
using UnityEngine.UI;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Settings;


namespace CYDAVIK.ArtActivities.UI
{
	public partial class LinePanel : ArtToolBoxPanelBase
	{
		/// <summary>
		/// Prefab and container names match, but Create loads by the prefab name while Find looks
		/// up the container name.
		/// </summary>
		private const string PREFAB_NAME_TABLET         = "LinePanelTablet";
		private const string PREFAB_NAME_PHONE          = "LinePanelPhone";

		private const string CONTAINER_NAME_TABLET      = "LinePanelTablet";
		private const string CONTAINER_NAME_PHONE       = "LinePanelPhone";

		private string m_openLinePanelTweenId           = "openLinePanel";
		private string m_closeLinePanelTweenId          = "closeLinePanel";


		[SerializeField]
		GameObject[] m_linesList;

		[SerializeField]
		GameObject[] m_linesFrameList;

		int m_currentLineId = 0;


        public static LinePanel Create(Transform parent)
        {
            string path       = PREFAB_NAME_TABLET;
            string containerName = CONTAINER_NAME_TABLET;
            if (QualityManager.GetDeviceType() == HandheldType.PHONE)
            {
                path          = PREFAB_NAME_PHONE;
                containerName = CONTAINER_NAME_PHONE;
            }
            GameObject container       = GameObject.Instantiate(Resources.Load(path)) as GameObject;
            // Renaming removes the "(Clone)" suffix Instantiate adds; without it Find could not
            // match the object.
            container.name             = containerName;
            container.transform.SetParent(parent, false);
            LinePanel panel              = container.GetComponent<LinePanel>();
            return panel;
        }


        public static LinePanel Find()
        {
            string containerName = CONTAINER_NAME_TABLET;
            if (QualityManager.GetDeviceType() == HandheldType.PHONE)
            {

                containerName = CONTAINER_NAME_PHONE;
            }

            // GameObject.Find skips inactive objects, so this returns null while the panel is
            // hidden after Start or after a finished close.
            GameObject container = GameObject.Find(containerName);
            LinePanel panel      = null;
            if (container != null)
            {
                panel = container.GetComponent<LinePanel>();
            }

            return panel;
        }


		#region MonoBehaviour Methods
        public override void Awake()
		{
            base.Awake();

			setTweenIds(m_openLinePanelTweenId, m_closeLinePanelTweenId);
			
			// Runs after base.Awake so the close button is wired before any frame state is
			// touched.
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
			foreach(GameObject frame in m_linesFrameList)
			{
				frame.SetActive(false);
			}
		}


        #region Listeners
        public void OnButtonLineClick(GameObject sender)
		{
			// An unknown sender gives -1 from IndexOf, and that -1 is sent as the tool id.
			m_currentLineId = System.Array.IndexOf(m_linesList, sender);

			// The selection goes through the command facade; the highlight frame changes only when
			// UpdateTool is called later.
			Facade.instance.Run(new SelectToolIC(m_currentLineId));
			
			ClosePanel();
		}
        #endregion


		/// <summary>
		/// Only mirrors the selection on screen; it issues no command.
		/// </summary>
		public void UpdateTool(int toolId)
		{		
			m_currentLineId = toolId;
			
			SetLineFrame (toolId);
		}
		
		
		public void UpdateColor(Color color)
		{

			foreach(GameObject sprite in m_linesList)
			{
				FindImage(sprite, color);
			}
		}
		
		
		/// <summary>
		/// Recursively tints the Image on every descendant of parent, but not parent's own Image.
		/// Example: button → icon → stroke tints both icon and stroke.
		/// </summary>
		void FindImage(GameObject parent, Color color)
		{
			int childCount = parent.transform.childCount;

			for(int i = 0; i < childCount; i++)
			{	
				GameObject child = parent.transform.GetChild(i).gameObject;
				
				var image = child.GetComponent<Image>();

				if(image != null)
				{
					image.color = color;
				}

                
				
				FindImage(child, color);
			}
		}
		
		/// <summary>
		/// Turns on only the frame at lineId. An id outside 0..Length-1, such as -1, leaves every
		/// frame off.
		/// </summary>
		void SetLineFrame(int lineId)
		{
			for(int i = 0; i < m_linesFrameList.Length; i++)
			{
				if (i == lineId)
				{
					m_linesFrameList[i].SetActive(true);
				}
				else
				{
					m_linesFrameList[i].SetActive(false);
				}
			}
		}
	}
}
