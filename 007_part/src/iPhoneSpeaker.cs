/*
 * ForceToSpeaker is a static method with an empty body, so calls do nothing.
 */
using UnityEngine;

public class iPhoneSpeaker : MonoBehaviour {

	public static void ForceToSpeaker () {	
	}
	
}
