/*
 * Runs the colour picker panel. It has a spectrum image, a slider along that spectrum and a row of
 * tone swatches. Three modes (single colour, colour palette, black-and-white palette) each
 * remember their own colour and selected swatch frame. UpdateColor is the shared path: it stores
 * the colour, picks a spectrum sprite, restores frames, rebuilds tones and moves the slider. The
 * app's command handlers feed it the starting colour. Swatch clicks and slider moves report back
 * through the C# events. The panel slides in and out by tweening its RectTransform pivot.
 */
using CYDAVIK.Core.V1;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Settings;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.ArtActivities.UI
{
    /// <summary>
    /// Starts inactive (see Start) and becomes visible only through OpenPanel, so callers must keep
    /// the reference from Create or look it up while it is open.
    /// </summary>
    public class ColorPicker : MonoBehaviour, IMonoListener<StartActivityOC>, IMonoListener<SelectColorOC>
    {
        public static readonly Color DEFAULT_COLOR = new Color(29.0f / 255.0f, 138.0f / 255.0f, 29.0f / 255.0f);
        public static readonly string PREFAB_NAME_TABLET = "ColorPickerTablet";
        public static readonly string PREFAB_NAME_PHONE = "ColorPickerPhone";
        private const string CONTAINER_NAME_TABLET = "ColorPickerTablet";
        private const string CONTAINER_NAME_PHONE = "ColorPickerPhone";
        public enum CLICK_STATE { NONE, SINGLE_COLOR, PALETTE_COLOR, PALETTE_BLACK_WHITE }; // Defines behavior on value changing

        public delegate void ColorDelegate(Color color);
        /// <summary>
        /// Raised with the chosen colour on a swatch click in any mode, and from UpdateColor only
        /// in SINGLE_COLOR mode.
        /// </summary>
        public event ColorDelegate PickColor;
        /// <summary>
        /// Raised after a slider move with the colour of the currently selected swatch, not the
        /// colour sampled from the spectrum.
        /// </summary>
        public event ColorDelegate ChangeHue;
        public delegate void ColorPickerActionDelegate();
        public event ColorPickerActionDelegate Open;
        public event ColorPickerActionDelegate Close;
        /// <summary>
        /// Raised at the end of OnButtonToneClick, after frames and palettes are updated.
        /// </summary>
        public event ColorPickerActionDelegate SlectToneFromPalette;

        [SerializeField]
		private Image m_colorPickArea = null;
        [SerializeField]
        private GameObject m_colorPickPanel = null;

        [SerializeField]
        private Slider m_huePickSlider = null;

        [SerializeField]
        private Button m_closeButton = null;
        public Button closeButton { get { return m_closeButton; } }

        /// <summary>
        /// Swatches, paired index by index with m_colorToneFrames; the middle element always shows
        /// the base colour itself.
        /// </summary>
        [SerializeField]
        private GameObject[] m_colorTones = null;
        [SerializeField]
        private GameObject[] m_colorToneFrames = null;

        /// <summary>
        /// Set to false while UpdateSliderPosition moves the slider in palette mode, so
        /// OnColorPickSliderValueChange ignores that programmatic move.
        /// </summary>
        private bool m_canChangeSliderColor = true;

        /// <summary>
        /// Index into m_colorTones; -1 when a clicked sender is not in the array, in which case
        /// GetCurrentPalleteColor returns Color.clear.
        /// </summary>
        private int m_currentSelectedTone;
        private bool m_isOpen = false;
        public bool isOpen { get { return m_isOpen; } }

        private ColorPicker.CLICK_STATE m_currentState = ColorPicker.CLICK_STATE.NONE;
        public ColorPicker.CLICK_STATE currentState { get { return m_currentState; } }

        /// <summary>
        /// Lets only the first SelectColorOC command change the colour; later ones are ignored.
        /// </summary>
        private bool m_initializeColorAtFirst = false;

		private Color m_currentColor;
        /// <summary>
        /// Last colour used in colour-palette or single-colour mode, restored when switching back
        /// from black-and-white mode.
        /// </summary>
        private Color m_colorPalette;
        /// <summary>
        /// Last black-and-white palette colour; reset to black by UpdateSingleColor.
        /// </summary>
        private Color m_bwPalette;

        private Sprite m_colorSpectrumSprite;
        private Sprite m_bwSpectrumSprite;

        /// <summary>
        /// Swatch index whose frame is re-shown when the black-and-white palette reopens; -1 means
        /// none.
        /// </summary>
        private int m_selectedFrameBW = -1;
        /// <summary>
        /// Same as m_selectedFrameBW for the colour palette; the two are never both set by a click.
        /// </summary>
        private int m_selectedFrameColor = -1;

       

        private Tween m_openPanelTween = null;
        private Tween m_closePanelTween = null;
        /// <summary>
        /// Fixed tween ids let OpenPanel and ClosePanel kill each other's running tween without
        /// holding the Tween references.
        /// </summary>
        private string m_openPanelTweenId = "openPanel";
        private string m_closePanelTweenId = "closePanel";
        #region Unity lifecycle

        private void Awake()
        {
            m_closeButton.onClick.AddListener(OnCloseColorPickPanel);
            m_currentColor = DEFAULT_COLOR;
            m_colorPalette = DEFAULT_COLOR;
            m_bwPalette = Color.black;
            // GetComponentInParent also checks the slider's own object, so an EventTrigger must
            // exist on the slider or an ancestor.
            var trigger = m_huePickSlider.GetComponentInParent<UnityEngine.EventSystems.EventTrigger>();

            var trigger_entry = new UnityEngine.EventSystems.EventTrigger.Entry();
            trigger_entry.eventID = UnityEngine.EventSystems.EventTriggerType.PointerUp;
            // Releasing the pointer on the slider hides every swatch frame, because the swatch
            // colours changed under it.
            trigger_entry.callback.AddListener((eventData) => { ClearFramesOnColorTones(); } );
            trigger.triggers.Add(trigger_entry);
        }

        private void Start()
        {
            // With 7 swatches this is 3, the middle swatch that UpdateTones fills with the base
            // colour.
            m_currentSelectedTone = m_colorTones.Length / 2;
            // Deactivates the picker right after creation, so it stays hidden until OpenPanel;
            // GameObject.Find will not see it meanwhile.
            gameObject.SetActive(false);
            foreach(GameObject frame in m_colorToneFrames)
            {
                frame.SetActive(false);
            }

            // The texture size is derived from the pick area's rect size after passing through
            // ColorUtil.ConvertNPOTtoPOT.
            int w = ColorUtil.ConvertNPOTtoPOT((int)m_colorPickArea.rectTransform.rect.width);
            int h = ColorUtil.ConvertNPOTtoPOT((int)m_colorPickArea.rectTransform.rect.height);

            Texture2D colorTexture = ColorUtil.GenerateHSVTexture(w, h);
            // The variant built with the extra true flag becomes the sprite SetSpectrum shows for
            // grey colours.
            Texture2D bwTexture = ColorUtil.GenerateHSVTexture(w, h, true);
            m_colorSpectrumSprite = Sprite.Create(colorTexture, new Rect(0.0f, 0.0f, colorTexture.width, colorTexture.height), new Vector2(0.5f, 0.5f));
            m_bwSpectrumSprite = Sprite.Create(bwTexture, new Rect(0.0f, 0.0f, bwTexture.width, bwTexture.height), new Vector2(0.5f, 0.5f));
        }

        private void OnDestroy()
        {
            // The textures and sprites built at runtime in Start are not destroyed with the
            // GameObject, so they are freed here explicitly.
            if (m_colorSpectrumSprite)
            {
                Destroy(m_colorSpectrumSprite.texture);
                Destroy(m_colorSpectrumSprite);
            }
            if (m_bwSpectrumSprite)
            {
                Destroy(m_bwSpectrumSprite.texture);
                Destroy(m_bwSpectrumSprite);
            }
        }
        #endregion

        #region Event Handling

        public virtual float HandleOC(SelectColorOC command)
        {
            // Only the first selection command counts; later colour changes come through the UI
            // methods.
            if (!m_initializeColorAtFirst)
            {
                UpdateColor(command.newColor);
                m_initializeColorAtFirst = true;
            }
            return 0;
        }

        public float HandleOC(StartActivityOC command)
        {
            // Uses the document's primary colour as the picker's colour when an activity starts.
            DrawingDocument document = command.document as DrawingDocument;
            UpdateColor(document.primaryColor);
            return 0;
        }

        #endregion

        /// <summary>
        /// @method public OnSliderPointerUp
        /// Triggered when the user releases the pointer on the slider
        /// </summary>
        public void OnSliderPointerUp()
        {

        }

        private void SetSpectrum(Color color)
        {
            float r, g, b, min, max;
            r = color.r;
            g = color.g;
            b = color.b;
            min = Mathf.Min(r, Mathf.Min(g, b));
            max = Mathf.Max(r, Mathf.Max(g, b));
            // Equal channels mean a grey, e.g. (0.5, 0.5, 0.5), so the black-and-white spectrum is
            // shown; any hue difference selects the colour spectrum.
            if (min == max)
            {
                m_colorPickArea.sprite = m_bwSpectrumSprite;
            }
            else
            {
                m_colorPickArea.sprite = m_colorSpectrumSprite;
            }
            if(m_colorPickArea.sprite != null)
            {
                m_colorPickArea.sprite.name = "colorpickarea";
            }
        }

        /// <summary>
        /// @method public OpenPanel
        /// </summary>
        public void OpenPanel()
        {
            if (!m_isOpen)
            {
                // Killing the close tween first stops its OnComplete from deactivating the panel
                // halfway through opening.
                DOTween.Kill(m_openPanelTweenId);
                DOTween.Kill(m_closePanelTweenId);
                // Moves the pivot from wherever it is to x = 1 over 0.5 s, sliding the panel into
                // view.
                m_openPanelTween = DOTween.To(() => GetComponent<RectTransform>().pivot,
                                              pivotTemp => GetComponent<RectTransform>().pivot = pivotTemp,
                                              new Vector2(1f, 0.5f),
                                              0.5f).SetId(m_openPanelTweenId);

                m_isOpen = true;
                // Activated immediately so the slide-in is visible; m_isOpen makes repeated calls
                // no-ops.
                gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// @method public ClosePanel
        /// </summary>
        public void ClosePanel()
        {
            if (m_isOpen)
            {
                DOTween.Kill(m_openPanelTweenId);
                DOTween.Kill(m_closePanelTweenId);
                // Slides the pivot back to x = 0 and deactivates the object only when the tween
                // finishes; a later OpenPanel kills this tween before that.
                m_closePanelTween = DOTween.To(() => GetComponent<RectTransform>().pivot,
                                               pivotTemp => GetComponent<RectTransform>().pivot = pivotTemp,
                                               new Vector2(0f, 0.5f),
                                               0.5f).OnComplete(() => { gameObject.SetActive(false); }).SetId(m_closePanelTweenId);

                m_isOpen = false;
            }
        }

        private void ClearFramesOnColorTones()
        {
            for (int i = 0; i < m_colorTones.Length; ++i)
            {
                m_colorToneFrames[i].SetActive(false);
            }
        }

        /// <summary>
        /// @method private UpdateTones
        /// Update color tones
        /// </summary>
        /// <param name="color">Color.</param>
        private void UpdateTones(Color color)
        {
            double hue = 0;
            double sat = 0;
            double value = 0;

            // Get HSV from RGB
            HsvColor hsv = ColorUtil.ConvertRgbToHsv(color);
            hue = hsv.H;
            sat = hsv.S;
            value = hsv.V;
            
            // Below half saturation the brightening range is 1 - sat, otherwise the full 1. For
            // example, sat 0.8 gives 1 and sat 0.3 gives 0.7.
            float changeSat = 1 - (float)sat <= 0.5 ? 1 : (1 - (float)sat);
            float changeValue = 1 - (float)value <= 0.5 ? 1 : (1 - (float)value);

            m_colorTones[m_colorTones.Length / 2].GetComponent<Image>().color = color;
            for (int i = 0; i < m_colorTones.Length; ++i)
            {
                int index = i + 1;
                float newHue = 0;
                float newSat = 0;
                float newValue = 0;

                // index_left is the 1-based position of the middle swatch. With 5 swatches it is
                // 3, so i = 0 and 1 darken, i = 2 is the base, and i = 3 and 4 lighten.
                int index_left = m_colorTones.Length / 2 + 1;
                if (index < index_left)
                {
                    // Make darker
                    newHue = (float)hue;
                    newSat = (float)sat;
                    // Value drops by v/index_left per step from the middle. For v = 0.9 and 5
                    // swatches, i = 0 gets 0.3 and i = 1 gets 0.6. Anything below 0.18 is raised
                    // to 0.18.
                    newValue = (float)value - ((float)value / index_left) * (index_left - index);
                    newValue = newValue < 0.18f ? 0.18f : newValue;
                }
                else if (index > index_left)
                {
                    // Make light
                    newHue = (float)hue;
                    // Each step right lowers saturation and raises value. For sat 0.8 and value
                    // 0.6 (both ranges 1) with 5 swatches, i = 3 gets 0.47/0.93 and i = 4 gets
                    // 0.13/1 after the clamp.
                    newSat = (float)sat - (changeSat / index_left) * (index - index_left);
                    newSat = newSat < 0 ? 0f : newSat;

                    newValue = (float)value + (changeValue / index_left) * (index - index_left);
                    newValue = newValue > 1f ? 1f : newValue;
                }

                Color newColor = ColorUtil.ConvertHsvToRgb(newHue, newSat, newValue);
                // The middle index falls in neither branch and computes black, so it is skipped
                // here; it already holds the base colour.
                if (i != m_colorTones.Length / 2)
                {
                    m_colorTones[i].GetComponent<Image>().color = newColor;
                }
            }
        }

        private Color GetCurrentPalleteColor()
        {
            Color currColor = Color.clear;
            if(m_currentSelectedTone >= 0)
            {
                currColor = m_colorTones[m_currentSelectedTone].GetComponent<Image>().color;
            }
            return currColor;
        }

        private void UpdateColor(Color color, bool useEvent = true)
        {
            m_currentColor = color;
            // Writes the colour to the palette of the current mode, so switching modes later can
            // restore it.
            if (m_currentState == ColorPicker.CLICK_STATE.SINGLE_COLOR ||
                m_currentState == ColorPicker.CLICK_STATE.PALETTE_COLOR)
            {
                m_colorPalette = color;
            }
            else if(m_currentState == ColorPicker.CLICK_STATE.PALETTE_BLACK_WHITE)
            {
                m_bwPalette = color;
            }

            SetSpectrum(color);
            // Re-shows a remembered frame only when the current mode matches the mode in which it
            // was clicked; every other frame is hidden.
            for (int i = 0; i < m_colorTones.Length; ++i)
            {
                //If the user picks the pallete color - we set the correct active framework in to tone-circle
                if(m_currentState == ColorPicker.CLICK_STATE.PALETTE_COLOR && 
                   m_selectedFrameColor != -1 &&
                   m_selectedFrameColor == i)
                {
                    m_colorToneFrames[m_selectedFrameColor].SetActive(true);
                }
                //If the user picks the pallete black and white - we set the correct active framework in to tone-circle
                else if(m_currentState == ColorPicker.CLICK_STATE.PALETTE_BLACK_WHITE &&
                       m_selectedFrameBW != -1 &&
                       m_selectedFrameBW == i)
                {
                    m_colorToneFrames[m_selectedFrameBW].SetActive(true);
                }
                else
                {
                    m_colorToneFrames[i].SetActive(false);
                }
            }

            UpdateTones(color);
            // Palette modes do not raise PickColor here; they report only when a swatch is
            // clicked.
            if (PickColor != null && m_currentState == ColorPicker.CLICK_STATE.SINGLE_COLOR)
            {
                PickColor(color);   
            }
            UpdateSliderPosition(color);
        }

        private void UpdateSliderPosition(Color color)
        {
            if (m_currentState == ColorPicker.CLICK_STATE.PALETTE_COLOR)
            {
                m_canChangeSliderColor = false;
            }

            if (m_huePickSlider != null)
            {
                // Searches the spectrum texture's pixels for the first match in GetPixels32 order.
                // Fully saturated pixels match on hue within 2, other pixels on value within 0.01.
                Color32[] pixels = (m_colorPickArea.GetComponent<Image>().mainTexture as Texture2D).GetPixels32();
                HsvColor hsv = ColorUtil.ConvertRgbToHsv(color);
                float diff = 2f;
                float valueDiff = 0.01f;
                float heightScale = m_colorPickArea.rectTransform.sizeDelta.y / m_colorPickArea.GetComponent<Image>().mainTexture.height;
                for (int i = 0; i < pixels.Length; ++i)
                {
                    HsvColor pixelHsv = ColorUtil.ConvertRgbToHsv(pixels[i]);

                    if (pixelHsv.S == 1)
                    {
                        if (hsv.H > (pixelHsv.H - diff) &&
                            hsv.H < (pixelHsv.H + diff))
                        {
                            // i divided by the texture width gives the pixel's row, scaled into
                            // rect space and back, so this is the row divided by the texture
                            // height. For a 256-pixel-high texture, row 128 gives about 0.5.
                            m_huePickSlider.value = ((i * heightScale / m_colorPickArea.GetComponent<Image>().mainTexture.width) / m_colorPickArea.rectTransform.sizeDelta.y);
                            break;
                        }
                    }
                    else
                    {
                        if (hsv.V > (pixelHsv.V - valueDiff) &&
                            hsv.V < (pixelHsv.V + valueDiff))
                        {
                            m_huePickSlider.value = ((i * heightScale / m_colorPickArea.GetComponent<Image>().mainTexture.width) / m_colorPickArea.rectTransform.sizeDelta.y);
                            break;
                        }
                    }
                }
                // Re-enables slider handling after the programmatic move.
                m_canChangeSliderColor = true;
            }
        }

        /// <summary>
        /// @method static Create
        /// </summary>
        /// <param name="parent"></param>
        /// <returns></returns>
        public static ColorPicker Create(Transform parent)
        {
            string prefab_name = PREFAB_NAME_TABLET;
            string container_name = CONTAINER_NAME_TABLET;
            // Phones get their own prefab. The object is renamed to the container name so that
            // Find can locate it.
            if (QualityManager.GetDeviceType() == HandheldType.PHONE)
            {
                prefab_name = PREFAB_NAME_PHONE;
                container_name = CONTAINER_NAME_PHONE;
            }
            
            GameObject gameObject = Instantiate(Resources.Load(prefab_name)) as GameObject;
            gameObject.name = container_name;
            gameObject.transform.SetParent(parent, false);
            // The script is taken from the prefab, so its serialized references are kept; it is
            // added at runtime only when the prefab lacks it.
            ColorPicker component = gameObject.GetComponent<ColorPicker>();
            if (component == null)
            {
                component = gameObject.AddComponent<ColorPicker>();
            }
            return component;
        }

        /// <summary>
        /// @method static Find
        /// </summary>
        /// <returns></returns>
        public static ColorPicker Find()
        {
            string container_name = CONTAINER_NAME_TABLET;
            if (QualityManager.GetDeviceType() == HandheldType.PHONE)
            {
                container_name = CONTAINER_NAME_PHONE;
            }

            // GameObject.Find returns only active objects, so this yields null while the panel is
            // closed.
            GameObject gameObject = GameObject.Find(container_name);
            ColorPicker component = null;
            if(gameObject != null)
            {
                component = gameObject.GetComponent<ColorPicker>();
            }
            return component;
        }

        /// <summary>
        /// @method called by unity when the color pick slider is changed
        /// </summary>
        public void OnColorPickSliderValueChange()
        {
            if (m_canChangeSliderColor)
            {
                // Samples column 1 of the spectrum at the slider's height. For value 0.25 on a
                // 256-pixel texture, that is row 64.
                Color col = m_colorPickArea.overrideSprite.texture.GetPixel(1, (int)(m_huePickSlider.value * m_colorPickArea.overrideSprite.texture.height));
                UpdateTones(col);
                if (ChangeHue != null)
                {
                    ChangeHue(GetCurrentPalleteColor());
                }
            }
        }

        public void OnCloseColorPickPanel()
        {
            // Raises Close before the slide-out starts.
            if (Close != null)
            {
                Close();
            }
            ClosePanel();
        }

        public void OpenColorPickPanel()
        {
            // The state is switched first so that UpdateColor stores into the colour palette.
            // Coming from black-and-white mode, the remembered palette colour is restored instead
            // of the current colour.
            ColorPicker.CLICK_STATE oldCLickState = m_currentState;
            m_currentState = ColorPicker.CLICK_STATE.PALETTE_COLOR;
            if (oldCLickState == ColorPicker.CLICK_STATE.PALETTE_BLACK_WHITE)
            {
                UpdateColor(m_colorPalette);
            }
            else
            {
                UpdateColor(m_currentColor);
            }
            if (Open != null)
            {
                Open();
            }
            OpenPanel();
        }
        

        public void OpenBlackWhitePickPanel()
        {
            m_currentState = ColorPicker.CLICK_STATE.PALETTE_BLACK_WHITE;
            // Restores the last black-and-white colour, black after UpdateSingleColor.
            UpdateColor(m_bwPalette);
            if (Open != null)
            {
                Open();
            }
            OpenPanel();
        }

        public void UpdateSingleColor(Color color)
        {
            m_currentState = ColorPicker.CLICK_STATE.SINGLE_COLOR;

            // Single-colour mode forgets both remembered frames and resets the black-and-white
            // palette. UpdateColor then raises PickColor.
            m_selectedFrameBW = -1;
            m_selectedFrameColor = -1;
            m_bwPalette = Color.black;

            UpdateColor(color);

            // Raises Close without calling ClosePanel, so whether the panel slides out is up to
            // the listeners.
            if (Close != null)
            {
                Close();
            }
        }

        public void InitCurrentColor(Color initColor)
        {
			// Stores the colour without refreshing the UI. OpenColorPickPanel shows it later,
			// unless the picker was last in black-and-white mode.
			m_currentColor = initColor;
        }

        /// <summary>
        /// @method public OnButtonToneClick
        ///  Triggered on click on one of the color tone buttons 
        /// </summary>
        /// <param name="sender">Tone clicked</param>
        public void OnButtonToneClick(GameObject sender)
        {
            // IndexOf returns -1 if sender is not one of the swatches.
            m_currentSelectedTone = System.Array.IndexOf(m_colorTones, sender);
            Color col = sender.GetComponent<UnityEngine.UI.Image>().color;
            m_currentColor = col;
            if(currentState == ColorPicker.CLICK_STATE.PALETTE_COLOR)
            {
                m_colorPalette = col;
            }
            else if(currentState == ColorPicker.CLICK_STATE.PALETTE_BLACK_WHITE)
            {
                m_bwPalette = col;
            }
            
            if (PickColor != null)
            {
                PickColor(col);
            }

            // Remembers the clicked frame for the current mode and clears the other mode's choice.
            // In NONE or SINGLE_COLOR mode the frame is shown but not remembered.
            for (int i = 0; i < m_colorTones.Length; ++i)
            {
                if (sender == m_colorTones[i])
                {
                    if(m_currentState == ColorPicker.CLICK_STATE.PALETTE_COLOR)
                    {
                        m_selectedFrameBW = -1;
                        m_selectedFrameColor = i;
                    }
                    else if(m_currentState == ColorPicker.CLICK_STATE.PALETTE_BLACK_WHITE)
                    {
                        m_selectedFrameBW = i;
                        m_selectedFrameColor = -1;
                    }
                    m_colorToneFrames[i].SetActive(true);
                }
                else
                {
                    m_colorToneFrames[i].SetActive(false);
                }
            }

            if(SlectToneFromPalette != null)
            {
                SlectToneFromPalette();
            }
        }
    }
}
