using UnityEngine;

/// <summary>
/// Script scales the location layer.
/// </summary>
public class MyRoomLocationScaler: MonoBehaviour
{
	/// <summary>Background path</summary>
	const string BACKGROUND = "Location/Layers/Background";

	/// <summary>
	/// background objects to be scaled.
	/// </summary>
	const string LOCATION = "Location/Layers/Location";

	/// <summary>Wallpaper path</summary>
	const string WALLPAPER = "Location/Layers/Wallpaper";

	/// <summary>Floor path</summary>
	const string FLOORS = "Location/Layers/Floors";

	/// <summary>Windows and doors path</summary>
	const string WINDOWSANDDOORS = "Location/Layers/Windows and Doors";

	/// <summary>Foreground path</summary>
	const string FOREGROUND = "Location/Layers/Foreground";

	/// <summary>The play area aspect ratio.</summary>
	const float PLAY_AREA_ASPECT_RATIO = 1.3846154f;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
	{
		SetUp();
	}

	/// <summary>
	/// Method that sets up the script.
	/// </summary>
	public void SetUp()
	{
		// The root canvas height drives every layer so the room fills the screen vertically;
		// widths stay zero and come from the anchors.
		float scrollHeight = transform.root.GetComponent<RectTransform>().sizeDelta.y;
		Vector2 sizeVector = new Vector2(0, scrollHeight);

		Debug.Log(sizeVector);

		RectTransform tempRectTransform = transform.Find(WINDOWSANDDOORS).GetComponent<RectTransform>();
		tempRectTransform.sizeDelta = sizeVector;

		tempRectTransform = transform.Find(FOREGROUND).GetComponent<RectTransform>();
		tempRectTransform.sizeDelta = sizeVector;

		// Background and location layers are 1.0625 times the root height, so they overhang it;
		// with a 768 root they come out at 816.
		sizeVector.y = scrollHeight * 1.0625f;
		tempRectTransform = transform.Find(BACKGROUND).GetComponent<RectTransform>();
		tempRectTransform.sizeDelta = sizeVector;
		
		tempRectTransform = transform.Find(LOCATION).GetComponent<RectTransform>();
		tempRectTransform.sizeDelta = sizeVector;

		// Floors are slightly shorter than the root and wallpaper shorter still, 0.8215384 times
		// it, about 631 for a 768 root.
		sizeVector.y = scrollHeight * 0.9756f;
		tempRectTransform = transform.Find(FLOORS).GetComponent<RectTransform>();
		tempRectTransform.sizeDelta = sizeVector;

		sizeVector.y = scrollHeight * 0.8215384f;
		tempRectTransform = transform.Find(WALLPAPER).GetComponent<RectTransform>();
		tempRectTransform.sizeDelta = sizeVector;

		// Only the component is removed, not the game object, so this sizing happens once per
		// instance; later changes to the root height are not followed.
		Destroy(this);
	}
}
