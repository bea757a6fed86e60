using UnityEngine;
using DG.Tweening;

public class TweenScaler : MonoBehaviour {

	void Start () {		
	}
	
	// Update is called once per frame
	void Update () {		
	}
}
