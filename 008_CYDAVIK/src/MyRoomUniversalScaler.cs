using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scaler object which draws the background for an unknown aspect ratio
/// </summary>
public class MyRoomUniversalScaler : MonoBehaviour
{
	/// <summary>The aspect ratio for which UI was built</summary>
	private const float PLAY_AREA_ASPECT_RATIO = 1.3846154f;

	/// <summary>The parent rect</summary>
	private RectTransform basePanel;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
	{
		SetUp();
	}

	/// <summary>
	/// Sets up the universal scaler
	/// </summary>
	private void SetUp()
	{
		// Bars are the screen width left over beyond the design aspect; on a 1200x1000 screen the
		// play area is about 1385 wide and bars is about -185.
		float size = Screen.height * PLAY_AREA_ASPECT_RATIO;
		float bars = Screen.width - size;
		basePanel = transform.GetComponent<RectTransform>();
		// The panel shrinks by the bar width so it keeps the design aspect; a negative bar value
		// widens it instead.
		basePanel.sizeDelta = new Vector2(-bars, 0);

		GameObject leftWindow = new GameObject("LeftWindow"),
					rightWindow = new GameObject("RightWindow");

		// Setting parent directly keeps world position, which is why scale is set back to one just
		// after.
		leftWindow.transform.parent = basePanel.transform;
		rightWindow.transform.parent = basePanel.transform;

		RectTransform leftRect = leftWindow.AddComponent<RectTransform>(),
					rightRect = rightWindow.AddComponent<RectTransform>();

		leftRect.localScale = Vector3.one;
		rightRect.localScale = Vector3.one;

		Image leftImage = leftWindow.AddComponent<Image>(),
			rightImage = rightWindow.AddComponent<Image>();

		leftImage.color = Color.black;
		rightImage.color = Color.black;

		Vector2 vect;

		vect = new Vector2();
		vect.Set(0.0f, 0.0f);
		leftRect.anchorMin = vect;
		vect.Set(0.0f, 1.0f);
		leftRect.anchorMax = vect;
		vect.Set(1.0f, 0.5f);
		leftRect.pivot = vect;
		// Each black strip is half the bar width, anchored to its panel edge and pivoted outward
		// so it sits just outside the play area.
		vect.Set(bars / 2, 0);
		leftRect.sizeDelta = vect;

		vect.Set(1.0f, 0.0f);
		rightRect.anchorMin = vect;
		vect.Set(1.0f, 1.0f);
		rightRect.anchorMax = vect;
		vect.Set(0.0f, 0.5f);
		rightRect.pivot = vect;
		vect.Set(bars / 2, 0);
		rightRect.sizeDelta = vect;

		Canvas.ForceUpdateCanvases();
	}
}
