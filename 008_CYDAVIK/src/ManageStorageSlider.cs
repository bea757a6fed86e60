/*
 * Drives the storage-limit slider. It loads the saved slider position from PlayerPrefs and maps it
 * to megabytes with ManageStorageUtilities. It then shows that size as text, toggles an alert icon
 * and saves each new position back. Init needs a Slider, a display text and an alert icon to be
 * present.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ManageStorageSlider : MonoBehaviour
{
	private const float ALERT_CUTOFF_T = 0.885f;

    [SerializeField]
    private Transform alertIcon;

    [SerializeField]
    private TextMeshProUGUI m_displayText;

    public float m_currentStorageUse = 100;
    private float m_userSavedLimit = ManageStorageUtilities.DEFAULT_LIMIT_PERCENTAGE;

    private void Start()
    {
        Init();
    }

    public void Init()
    {
        m_userSavedLimit = PlayerPrefs.GetFloat("UserSavedLimit", m_userSavedLimit);
        // The explicit call after setting the value refreshes the text and icon even if the slider
        // does not raise a change.
        GetComponent<Slider>().value = m_userSavedLimit;
        OnSliderValueChange(m_userSavedLimit);
    }

    public void OnSliderValueChange(float t)
    {
        float settingValue = ManageStorageUtilities.ConvertFromSliderToSize(t);

        m_displayText.text = GetDisplayText(settingValue);

        SetAlertIcon(settingValue, t);

        PlayerPrefs.SetFloat("UserSavedLimit", t);
    }

    private void SetAlertIcon(float settingValue, float t)
    {
        // The alert shows when the chosen limit is below the current use (100 MB by default) and
        // is not unlimited. Only values past 3000, reached near t = 1, count as unlimited.
        if (settingValue < m_currentStorageUse && settingValue <= 3000f)
        {
            alertIcon.gameObject.SetActive(true);
            Vector3 iconPos = alertIcon.transform.localPosition;
            // Above t = 0.885 the icon's x is forced negative, otherwise positive, mirroring it
            // about its parent's origin.
            iconPos.x = t > ALERT_CUTOFF_T ? -Mathf.Abs(iconPos.x) : Mathf.Abs(iconPos.x);
            alertIcon.transform.localPosition = iconPos;
        }
        else
        {
            alertIcon.gameObject.SetActive(false);
        }
    }

    private string GetDisplayText(float settingValue)
    {
        float value = settingValue;
        if (value > 3000)
        {
            return "UNLIMITED";
        }

        // The 999.5 cutoff sends values that would round to 1000 MB to the GB branch. For example,
        // 999.6 shows "1.0 GB", while 999.4 shows "999 MB".
        if (value >= 999.5f)
        {
            value /= 1000;
            return value.ToString("##.0 'GB'");
        }

        return value.ToString("## 'MB'");
    }
}
