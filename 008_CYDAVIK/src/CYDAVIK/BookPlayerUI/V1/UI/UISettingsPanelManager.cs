/*
 * Drives a highlight-colour settings panel. Create instantiates the panel prefab under the
 * container object, stores the settings toggle and fills a five-entry palette that every colour
 * lookup snaps to. PlayShowAnimation and PlayHideAnimation tween the panel's Y scale with DOTween
 * and start coroutines that fade the colour buttons in or out; the hide path deactivates the
 * object after 0.1 s and clears the settings toggle. Colours arrive as hex strings or "off".
 * ColorSelect reports the nearest palette colour at half alpha through the callback registered
 * with SetChangeColorCallback, while SimulateColorButtonClicked and SetSelectedColor only change
 * toggle states.
 */
using System.Collections;
using System.Collections.Generic;
using CYDAVIK.BookPlayer.V1.Book;
using CYDAVIK.Core.Synapse.V1;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.BookPlayerUI.V1.UI
{
    public class UISettingsPanelManager : MonoBehaviour
    {
        /// <summary>
        /// Receives whether highlighting is on and the colour to use; ColorSelect passes false with
        /// Color.clear for "off".
        /// </summary>
        public delegate void ChangeColorDelegate(bool p_enabled, Color p_color);

        public const string PREFAB_NAME = "settingspanelui_prefab_bookplayerUI";
        public const string CONTAINER_NAME = "SettingsContainerPanel";

        /// <summary>
        /// Indexed in palette order: SetSelectedColor uses a palette index straight into this list,
        /// so it needs at least as many entries as m_default_colors, in the same order.
        /// </summary>
        public List<Toggle> m_buttons = new List<Toggle>();
        public List<Color> m_default_colors = new List<Color>();
        /// <summary>
        /// When true, PlayShowAnimation runs the hide path instead of showing the panel.
        /// </summary>
        public bool m_footerHidden = false;

        public Toggle m_buttonSettings;
        public ToggleGroup m_toggleGroup;
        /// <summary>
        /// Null until SetChangeColorCallback is called; ColorSelect checks for null before invoking
        /// it.
        /// </summary>
        ChangeColorDelegate m_colorChangedCallback;


        /// <summary>
        /// Needs a scene object named CONTAINER_NAME to parent to. The order of the palette entries
        /// fixes indices 0 to 4, which map to the ColorButton1 to ColorButton5 names and to
        /// m_buttons.
        /// </summary>
        public static UISettingsPanelManager Create(Toggle
            p_settingsButton)
        {
            GameObject goInstance = (GameObject) Instantiate(
                UIMainManager.m_uiPrefabs.m_uiSettingsPanelManager);

            goInstance.transform.SetParent(GameObject.Find(CONTAINER_NAME).transform, false);

            UISettingsPanelManager uispm = goInstance.GetComponent<UISettingsPanelManager>();
            uispm.m_buttonSettings = p_settingsButton;

            uispm.m_default_colors.Add(BookUtils.HexToColor("FDF558"));
            uispm.m_default_colors.Add(BookUtils.HexToColor("A0CB69"));
            uispm.m_default_colors.Add(BookUtils.HexToColor("F0666E"));
            uispm.m_default_colors.Add(BookUtils.HexToColor("8ECEEC"));
            uispm.m_default_colors.Add(BookUtils.HexToColor("FFFFFF"));

            return uispm;
        }

        /// <summary>
        /// PlayShowAnimation never calls SetActive(true), so the caller has to activate the object
        /// before showing it, or the button fade-in coroutine will not start.
        /// </summary>
        public void Initialize()
        {
            gameObject.SetActive(false);
        }

        public void PlayShowAnimation()
        {
            if (m_footerHidden)
            {
                PlayHideAnimation();
                return;
            }

            // Killing running tweens first stops an unfinished hide tween from fighting this one;
            // the panel then grows from zero height to full height over 0.4 s.
            transform.DOKill();
            transform.localScale = new Vector3(1, 0, 1);
            transform.DOScaleY(1, 0.4f);

            // Unity will not start a coroutine on an inactive object, so the fade-in is skipped in
            // that case.
            if (isActiveAndEnabled)
            {
                StartCoroutine(FadeInButtons());
            }
        }

        public void PlayHideAnimation()
        {
            // Tweens are killed without completing, scale is reset to full height, and the panel
            // then collapses over 0.1 s.
            transform.DOKill(false);
            transform.localScale = new Vector3(1, 1, 1);
            transform.DOScaleY(0, 0.1f);

            // The call is made by method name after the same 0.1 s as the scale tween, so renaming
            // Hide silently breaks deactivation.
            Invoke("Hide", 0.1f);


            if (isActiveAndEnabled)
            {
                StartCoroutine(FadeOutButtons());
            }


            // Clears the settings toggle at once; Hide clears it again when the delayed call runs.
            m_buttonSettings.isOn = false;
        }

        public void Hide()
        {
            gameObject.SetActive(false);
            m_buttonSettings.isOn = false;
        }

        /// <summary>
        /// Staggers the fade: after 0.05 s, each child except "Checkers" waits another 0.05 s, then
        /// fades its Image and its "Border" child to alpha 1 over 0.3 s. For example, the third
        /// faded child starts at 0.05 + 3 × 0.05 = 0.2 s.
        /// </summary>
        IEnumerator FadeInButtons()
        {
            var transformParent = transform.Find("Components").transform.Find("HighlightColors")
                .transform.Find("HighlightColorButtons");

            yield return new WaitForSeconds(0.05f);

            foreach (Transform button in transformParent)
            {
                if (button.name == "Checkers")
                {
                    continue;
                }

                yield return new WaitForSeconds(0.05f);

                button.GetComponent<Image>().DOFade(1, 0.3f);
                button.transform.Find("Border").GetComponent<Image>().DOFade(1, 0.3f);

            }
        }

        /// <summary>
        /// Waits 0.01 s, which is inside the 0.1 s before Hide deactivates the object, then hides
        /// every button and border instantly with a zero-duration fade and no stagger.
        /// </summary>
        IEnumerator FadeOutButtons()
        {
            var transformParent = transform.Find("Components").transform.Find("HighlightColors")
                .transform.Find("HighlightColorButtons");

            yield return new WaitForSeconds(0.01f);

            foreach (Transform b in transformParent)
            {
                if (b.name == "Checkers")
                {
                    continue;
                }

                b.GetComponent<Image>().DOFade(0, 0.0f);
                b.transform.Find("Border").GetComponent<Image>().DOFade(0, 0.0f);
            }
        }

        /// <summary>
        /// "off" reports (false, Color.clear). Any other value is parsed as hex, snapped to the
        /// nearest palette entry and given alpha 0.5; for example "FEF459" is closest to index 0
        /// ("FDF558"), so that entry is reported. The palette must already be filled by Create,
        /// because the index goes straight into m_default_colors.
        /// </summary>
        public void ColorSelect(string p_color)
        {
            if (p_color != "off")
            {
                Color selectedColor = BookUtils.HexToColor(p_color);
                int colorIndex = GetColorIndex(selectedColor);
                selectedColor = m_default_colors[colorIndex];
                selectedColor.a = 0.5f;

                if (m_colorChangedCallback != null)
                {
                    m_colorChangedCallback(true, selectedColor);
                }
            }
            else
            {
                if (m_colorChangedCallback != null)
                {
                    m_colorChangedCallback(false, Color.clear);
                }
            }

 
        }

        /// <summary>
        /// Null or empty input is ignored. Setting Toggle.isOn raises each toggle's onValueChanged,
        /// so any listeners wired to these buttons run as if they had been clicked.
        /// </summary>
        public void SimulateColorButtonClicked(string p_color)
        {
            if (string.IsNullOrEmpty(p_color))
            {
                return;
            }

            // Matches the five palette entries. Button names are 1-based, so palette index 2 maps
            // to "ColorButton3".
            int max = 5;

            Transform trans;

            //Reset all colors to off
            for (int i = 0; i < max; i++)
            {
                trans = transform.Find("Components/HighlightColors/HighlightColorButtons/ColorButton" + (i + 1));
                if (trans != null)
                {
                    trans.GetComponent<Toggle>().isOn = false;
                }
            }

            trans = transform.Find("Components/HighlightColors/HighlightColorButtons/ColorButtonOff");
            if (trans != null)
            {
                trans.GetComponent<Toggle>().isOn = false;
            }

            if (p_color != "off")
            {
                Color selectedColor = BookUtils.HexToColor(p_color);
                int colorIndex = GetColorIndex(selectedColor);
                trans = transform.Find("Components/HighlightColors/HighlightColorButtons/ColorButton" + (colorIndex + 1));
                if (trans != null)
                {
                    trans.GetComponent<Toggle>().isOn = true;
                }
            }
            else
            {
                trans = transform.Find("Components/HighlightColors/HighlightColorButtons/ColorButtonOff");
                if (trans != null)
                {
                    trans.GetComponent<Toggle>().isOn = true;
                }
            }
        }

        /// <summary>
        /// Works like SimulateColorButtonClicked but goes through m_buttons instead of child names.
        /// The else branch only covers a null element; an index past the end of the list throws.
        /// </summary>
        public void SetSelectedColor(string p_color)
        {
            Color selectedColor = BookUtils.HexToColor(p_color);
            int colorIndex = GetColorIndex(selectedColor);

        
            foreach (var item in m_buttons)
            {
                item.isOn = false;
            }

            var toggle = m_buttons[colorIndex];
            if (toggle != null)
            {
                toggle.isOn = true;
            }
            else
            {
                Debug.Log("Default color for hightlight not found");
            }
        }


        /// <summary>
        /// Uses Euclidean distance in RGB and ignores alpha. The strict &lt; keeps the first entry
        /// on ties, and an empty palette returns 0. For example, (1,1,1) is at distance 0 from
        /// "FFFFFF", so the result is 4.
        /// </summary>
        public int GetColorIndex(Color color)
        {

            float colorDistance = float.PositiveInfinity;
            int index = 0;

            for (int i = 0; i < m_default_colors.Count; i++)
            {
                Color curColor = m_default_colors[i];

                float diffr = Mathf.Sqrt(Mathf.Pow(color.r - curColor.r, 2) + Mathf.Pow(color.g - curColor.g, 2) +
                                         Mathf.Pow(color.b - curColor.b, 2));

                if (diffr < colorDistance)
                {
                    colorDistance = diffr;
                    index = i;
                }
            }

            return index;
        }

        /// <summary>
        /// Runs only while the panel is active in the hierarchy, because the animation runs as a
        /// coroutine.
        /// </summary>
        public void CallCheckerTransition(int p_index)
        {
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(CheckerAnimation(p_index));
            }
        }

        /// <summary>
        /// Animates only the first child of "Checkers" named "Check" + p_index (for example, 3
        /// gives "Check3"); if no child matches, nothing happens. The child grows to 1.2× and fades
        /// toward alpha 0.4 over 0.5 s; after 0.2 s, new tweens take it back to 1× and alpha 1 over
        /// 0.5 s.
        /// </summary>
        IEnumerator CheckerAnimation(int p_index)
        {
            var transformParent = transform.Find("Components").transform.Find("HighlightColors")
                .transform.Find("HighlightColorButtons").Find("Checkers");


            string checkerName = "Check" + p_index;

            foreach (Transform tr in transformParent)
            {
                if (tr.gameObject.name != checkerName)
                {
                    continue;
                }

                tr.DOScaleX(1.2f, 0.5f);
                tr.DOScaleY(1.2f, 0.5f);
                tr.GetComponent<Image>().DOFade(0.4f, 0.5f);
                yield return new WaitForSeconds(0.2f);
                tr.DOScaleX(1f, 0.5f);
                tr.DOScaleY(1f, 0.5f);
                tr.GetComponent<Image>().DOFade(1, 0.5f);
                break;
            }
        }


        /// <summary>
        /// Replaces any earlier callback, so only one listener is notified.
        /// </summary>
        public void SetChangeColorCallback(ChangeColorDelegate p_callback)
        {
            m_colorChangedCallback = p_callback;
        }
    }
}
