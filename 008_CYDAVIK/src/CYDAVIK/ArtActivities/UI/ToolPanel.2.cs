using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Core.V1.UI;
using UnityEngine;

namespace CYDAVIK.ArtActivities.UI
{
    /// <summary>
    /// Slide-out panel for choosing a drawing tool. A click finds the button's index, plays that
    /// tool's voiceover, sends SelectToolIC with the index and closes the panel. UpdateTool
    /// highlights one frame, and UpdateColor sets _Color on each tool image's material and tints
    /// the line images. Awake also resets the shader on each tool image's material.
    /// </summary>
    public class ToolPanel : ArtToolBoxPanelBase
    {
        private const string PREFAB_NAME_TABLET     = "ToolPanelTablet";
        private const string PREFAB_NAME_PHONE      = "ToolPanelPhone";

        private const string CONTAINER_NAME_TABLET  = "ToolPanelTablet";
        private const string CONTAINER_NAME_PHONE   = "ToolPanelPhone";

        private string m_openToolPanelTweenId       = "openToolPanel";
        private string m_closeToolPanelTweenId      = "closeToolPanel";

        [SerializeField]
        private NavigationSwipableScrollList m_HandModeNavigationList;

        [SerializeField]
        private GameObject[] m_toolsList;

        [SerializeField]
        private UnityEngine.UI.Image[] m_toolsImageList;

        [SerializeField]
        private GameObject[] m_toolsFrameList;

        [SerializeField]
        private UnityEngine.UI.Image[] m_toolsImageLinesList;        

        /// <summary>
        /// Keeps its last value when a click's sender is not found in m_toolsList, so the previous
        /// tool is reselected.
        /// </summary>
        public int currentToolId
        { get; set; }  
        

        /// <summary>
        /// Exposes m_HandModeNavigationList; nothing else in this class reads it.
        /// </summary>
        public NavigationSwipableScrollList ColorModeNavigationList
        {
            get
            {
                return m_HandModeNavigationList;
            }
            set
            {
                m_HandModeNavigationList = value;
            }
        }

        public static ToolPanel Create(Transform parent)
        {
            string path       = PREFAB_NAME_TABLET;
            string containerName = CONTAINER_NAME_TABLET;

            if (QualityManager.GetDeviceType() == HandheldType.PHONE)
            {
                path          = PREFAB_NAME_PHONE;
                containerName = CONTAINER_NAME_PHONE;
            }

            GameObject container       = Instantiate(Resources.Load(path)) as GameObject;
            container.name             = containerName;
            container.transform.SetParent(parent, false);
            ToolPanel panel              = container.GetComponent<ToolPanel>();

            return panel;
        }
        
        public static ToolPanel Find()
        {
            string containerName = CONTAINER_NAME_TABLET;
            
            if (QualityManager.GetDeviceType() == HandheldType.PHONE)
            {
                
                containerName = CONTAINER_NAME_PHONE;
            }
            
            // GameObject.Find skips inactive objects, so this returns null while the panel is
            // hidden.
            GameObject container = GameObject.Find(containerName);
            ToolPanel panel      = null;
            
            if (container != null)
            {
                panel = container.GetComponent<ToolPanel>();
            }
            
            return panel;
        }

        #region MonoBehaviour Methods
        public override void Awake()
        {
            base.Awake();
			
            setTweenIds(m_openToolPanelTweenId, m_closeToolPanelTweenId);
            ClearSelectedToolFrame();
            // Runs after the frames are cleared. Every entry of m_toolsImageList must be assigned,
            // since each one's material is read.
            MaterialInitialization();
        }

        public override void Start()
        {
            base.Start();
            // Deactivating in Start, after every Awake has run, leaves the panel hidden until
            // OpenPanel activates it.
            this.gameObject.SetActive(false);   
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
            foreach(GameObject frame in m_toolsFrameList)
            {
                frame.SetActive(false);
            }
        }

        #region Listeners
        public void OnButtonToolClick(GameObject sender)
        {
            for(int i = 0; i < m_toolsList.Length; i++)
            {
                if (m_toolsList[i] == sender)
                {
                    currentToolId = i;
                    break;
                }
            }

            // The voiceover plays before the command runs. Ids without a case in
            // GetSoundIDByToolId send string.Empty to PlayVO.
            ArtToolBox.Find().PlayVO(GetSoundIDByToolId(currentToolId));
			Facade.instance.Run(new SelectToolIC(currentToolId));		

            ClosePanel();
        }
        #endregion

        public void UpdateTool(int toolId)
        {		
            currentToolId = toolId;
            SetToolFrame(toolId);
        }


        public void UpdateColor(Color color)
        {
            foreach(var image in m_toolsImageList)
            {
                if (image.material != null)
                {
                    // The tool images' shader must expose a _Color property for this tint to show.
                    image.material.SetColor("_Color", color);
                }
                else
                {
                    Debug.LogError("Material for drawing tool is not founded");
                }
            }
            // Line images are tinted through Image.color directly, not through a material.
            UpadteColorForLines(color);
        }


        void MaterialInitialization()
        {
            for (int i = 0; i < m_toolsImageList.Length; i++)
            {
                var mat = m_toolsImageList[i].material;
                // Sets each material's shader to the one Shader.Find returns for that same shader
                // name.
                mat.shader = Shader.Find(mat.shader.name);
            }
        }


        /// <summary>
        /// Turns on only the frame at toolId; an id outside the list leaves every frame off.
        /// </summary>
        private void SetToolFrame(int toolId)
        {
            for(int i = 0; i < m_toolsFrameList.Length; i++)
            {

                if (i == toolId)
                {
                    m_toolsFrameList[i].SetActive(true);
                }
                else
                {
                    m_toolsFrameList[i].SetActive(false);
                }
            }
        }


        void UpadteColorForLines(Color color)
        {
            foreach(var image in m_toolsImageLinesList)
            {
                // Null entries are logged and skipped, so the remaining images are still tinted.
                if (image != null)
                {
                    image.color = color;

                }
                else
                {
                    Debug.LogError("Image for line is not founded");
                }
            }
        }

        /// <summary>
        /// Maps a draw-container tool index to its voiceover key. For example, 3 gives "marker" and
        /// 5 gives "eraser". Any other index gives string.Empty.
        /// </summary>
        string GetSoundIDByToolId(int toolID)
        {
            string soundID = string.Empty;
            switch (toolID)
            {
            case 0:
                soundID = ArtToolboxSoundID.PENCIL;
                break;
            case 1:
                soundID = ArtToolboxSoundID.FELTTIP;
                break;
            case 2:
                soundID = ArtToolboxSoundID.BRUSH;
                break;
            case 3:
                soundID = ArtToolboxSoundID.MARKER;
                break;
            case 4:
                soundID = ArtToolboxSoundID.CRAYON;
                break;
            case 5:
                soundID = ArtToolboxSoundID.EREASER;
                break;
            }

            return soundID;
        }
    }
}
