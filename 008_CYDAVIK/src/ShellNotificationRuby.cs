/*
 * Shows a notification badge whose body can be switched on and off and whose count text is capped
 * for display.
 */
using CYDAVIK.Core.V1.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ShellNotificationRuby : MonoBehaviour
{
    #region variables

    [SerializeField]
    GameObject m_body;
    [SerializeField]
    TextMeshProUGUI m_text;

    #endregion

    #region Outgoing Connections

    public void SetText(string text)
    { 
        if (!string.IsNullOrEmpty(text))
        {
            // Counts above 99 show as "99+", so "150" becomes "99+", while "42" and empty text are
            // kept unchanged.
            if(ViewExtensions.ToInt(text) > 99)
            {
                text = "99+";
            }
        }

        m_text.text = text;
    }

    public void SetBody(bool active)
    {
        m_body.SetActive(active);
    }

    #endregion
}
