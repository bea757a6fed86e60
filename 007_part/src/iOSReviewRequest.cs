/*
 * Request has no side effects and always returns false to every caller.
 */
using UnityEngine;

public class iOSReviewRequest : MonoBehaviour {

	public static bool Request() {
		return false;
	}
}
