/*
 * Writes QualityManager's estimated display size, the raw Screen.dpi and the phone-or-tablet
 * result into two TextMeshPro labels at Start, and logs the size to two decimals.
 */
using UnityEngine;
using TMPro;
using CYDAVIK.Core.V1.Settings;

public class TestDisplaySize : MonoBehaviour {
	public TextMeshProUGUI screenSizeLabel;
	public TextMeshProUGUI deviceTypeLabel;

	// Use this for initialization
	void Start () {
		screenSizeLabel.text = QualityManager.GetDisplaySize().ToString("F1") + " @" + Screen.dpi + " DPI";
		deviceTypeLabel.text = QualityManager.GetDeviceType() == HandheldType.PHONE ? "Phone" : "Tablet (or Larger)";
        Debug.Log(QualityManager.GetDisplaySize().ToString("F2"));
	}
}
