/*
 * Waits until the end of the first frame, then forces an immediate layout rebuild of this object's
 * RectTransform.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ForceLayoutOnStart : MonoBehaviour
{
	IEnumerator Start() 
	{
		yield return new WaitForEndOfFrame();
			
		LayoutRebuilder.ForceRebuildLayoutImmediate (GetComponent<RectTransform> ());
	}

}
