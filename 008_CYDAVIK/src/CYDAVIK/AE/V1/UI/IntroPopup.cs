/*
 * Opens the intro modal from the IntroPopup resource prefab under the UI layer's modal canvas.
 * Create fills in the title and message through ParseMarkup and sets the callbacks, then hides the
 * popup; Start shows it on its first frame. The message text is logged before and after markup
 * parsing.
 */
using CYDAVIK.Assessments.V1.Utils;
using CYDAVIK.Core.Utils.V2;
using UnityEngine;

namespace CYDAVIK.AE.V1.UI
{
    public class IntroPopup : global::CYDAVIK.Core.V1.UI.Modal
    {
	    public static readonly string PREFAB_NAME = "IntroPopup";

        //*********************************
        public static IntroPopup Create(global::CYDAVIK.Core.V1.UI.UILayer uiLayer, object parameters)
        {
            // Resources.Load looks up the prefab by name in a Resources folder, and the prefab
            // must carry an IntroPopup component.
            var packageObj = Instantiate(Resources.Load(PREFAB_NAME)) as GameObject;
            var popup = packageObj.GetComponent<IntroPopup>();
            packageObj.transform.SetParent(uiLayer.modalCanvas.transform, false);

            if (parameters != null)
            {
                // A non-null parameters object of any type other than Parameters becomes null here
                // and then throws on the next line.
                var param = parameters as Parameters;
                if (!string.IsNullOrEmpty(param.m_title))
                {
                    popup.m_titlePro.text = param.m_title.ParseMarkup();
                }
                else
                {
                    // An empty or missing title clears the prefab's title, while an empty message
                    // leaves the prefab's message text as it is.
                    popup.m_titlePro.text = string.Empty;
                }

                if (!string.IsNullOrEmpty(param.m_message))
                {
                    UnityEngine.Debug.LogWarning("BEFORE:\n" + param.m_message);
                    popup.m_messagePro.text = param.m_message.ParseMarkup();
                    UnityEngine.Debug.LogWarning("AFTER:\n" + popup.m_messagePro.text);
                }

                // Callbacks are assigned only when given, so null values keep whatever the popup
                // already has.
                if (param.m_acceptCallback != null)
                {
                    popup.Accept = param.m_acceptCallback;
                }
                if (param.m_cancelCallback != null)
                {
                    popup.Cancel = param.m_cancelCallback;
                }
            }
            // Hidden at creation and shown in Start, so the popup appears only once Unity runs
            // Start after instantiation.
            popup.Hide();
            return popup;
        }

        void Start()
        {
            Show();
        }
    }
}
