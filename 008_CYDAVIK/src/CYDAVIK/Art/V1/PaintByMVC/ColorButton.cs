/*
 * A palette button that shows one color, with an optional text label. Clicking it sends two input
 * commands through the Facade: one selects the color and one plays that color's sound. As a
 * listener for SelectColorOC, it shows its back image only while the selected color matches its
 * own. Create builds a button from a Resources prefab, choosing the plain or the words variant,
 * then sets its color, label, font size and id.
 */
using UnityEngine;
using CYDAVIK.Core.V1;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.Art.V1.PaintByMVC
{
    public class ColorButton : MonoBehaviour,
                               IMonoListener<SelectColorOC>
    {
        /// <summary>
        /// SetColor keeps this value in step with m_image. It is the color sent on click and
        /// compared in HandleOC.
        /// </summary>
        [SerializeField]
        public Color color;

        /// <summary>
        /// Highlight image, enabled only while this button's color is the selected one.
        /// </summary>
        [SerializeField]
        private UnityEngine.UI.Image m_backImage = default(UnityEngine.UI.Image);
        [SerializeField]
        private UnityEngine.UI.Image m_image = default(UnityEngine.UI.Image);
        [SerializeField]
        private UnityEngine.UI.Text m_colorLabel = default(UnityEngine.UI.Text);

        public static string PREFAB_NAME = "ColorButton";
        public static string WORDS_PREFAB_NAME = "ColorButtonWords";
        
        /// <summary>
        /// Assigned by Create from the palette's color info.
        /// </summary>
        public int id
        {
            get; set;
        }

        private string m_prefabName;

        /// <summary>
        /// Hooks OnClick to the first Button found among the children, so clicks do nothing until
        /// Awake has run.
        /// </summary>
        public void Awake()
        {
            UnityEngine.UI.Button btn = gameObject.GetComponentInChildren<UnityEngine.UI.Button>();
            btn.onClick.AddListener(OnClick);
        }

        /// <summary>
        /// When no label is assigned, the first Text in the children is used and cached, so later
        /// font calls reach the same component.
        /// </summary>
        public void SetText(string text)
        {
            if (m_colorLabel != null)
            {
                m_colorLabel.text = text;
            }
            else
            {
                m_colorLabel = gameObject.GetComponentInChildren<UnityEngine.UI.Text>();
                m_colorLabel.text = text;
            }
        }

        /// <summary>
        /// Divides the best-fit size, which is in canvas pixels, by the canvas scale factor and
        /// rounds up. For example, 33 at scale 1.5 gives 22. The text must already be generated for
        /// this value to mean anything.
        /// </summary>
        public int GetFontSizeUsedForBestFit()
        {
            return Mathf.CeilToInt(m_colorLabel.cachedTextGenerator.fontSizeUsedForBestFit / m_colorLabel.canvas.scaleFactor);
        }

        public void SetMaxFontSizeUsedForBestFit(int fontSize)
        {
            m_colorLabel.resizeTextMaxSize = fontSize;
        }

        public void SetColor(Color color)
        {
            this.color = color;
            m_image.color = color;
        }

        public void SetFontSize(int fontSize)
        {
            m_colorLabel.fontSize = fontSize;
        }

        public static ColorButton Create(Color col, string label, int fontSize, int id, AssetBundle assetBundle, bool wordsPrefab)
        {
            // Picks the words prefab or the plain prefab by name.
            string currentPrefabName = (wordsPrefab == true) ? WORDS_PREFAB_NAME : PREFAB_NAME;

            GameObject prefab = null;
            prefab = Resources.Load<GameObject>(currentPrefabName);

            GameObject instColorPalette = GameObject.Instantiate<GameObject>(prefab);
            if (instColorPalette == null)
            {
                Debug.LogError("Can't instantiate ColorButton. Creation failed.");
                return null;
            }

            ColorButton colPal = instColorPalette.GetComponent<ColorButton>();
            if (colPal == null)
            {
                Debug.LogError("Prefab ColorButton corrupted. Creation failed.");
                return null;
            }

            colPal.SetColor(col);

            // Underscores become spaces, so "light_blue" is shown as "light blue".
            colPal.SetText(label.Replace('_', ' '));

            colPal.SetFontSize(fontSize);

            colPal.id = id;

            return colPal;
        }

        public void OnClick()
        {
            // Selection runs before the audio command, and both carry this button's color.
            Facade.instance.Run(new SelectColorIC(0, this.color));
			Facade.instance.Run(new PaintByPlayColorAudioIC(this.color));
        }
        #region IMonoListener
        public float HandleOC(SelectColorOC command)
        {
            // Color equality compares every component exactly, so a nearly equal color does not
            // highlight.
            m_backImage.enabled = color == command.newColor;
            return 0.0f;
        }
        #endregion // IMonoListener
    }
}
