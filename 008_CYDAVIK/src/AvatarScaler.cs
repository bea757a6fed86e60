using UnityEngine;

/// <summary>
/// Shrinks the avatar on wider screens: scale 0.75 at aspect 1.3 or below, 0.65 at 1.7 or above; at
/// 1.5 it is 0.70.
/// </summary>
public class AvatarScaler : MonoBehaviour {


	// Use this for initialization
	void Start () {

		Camera cam = Camera.main;
		float currentAspect = cam.aspect;
		float scaleValue =  Mathf.InverseLerp(1.3f, 1.7f, currentAspect);
		float finalscaleValue =  Mathf.Lerp(0.75f, 0.65f, scaleValue);
		transform.localScale = new Vector3(finalscaleValue, finalscaleValue, finalscaleValue);
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
