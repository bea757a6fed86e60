/*
 * Shows a smoothed frame time and frame rate at the top left on each GUI pass, plus a button that
 * sends a navigation request with a fixed payload.
 */
using UnityEngine;
using System.Collections.Generic;
using CYDAVIK.Core.Synapse.V1;

public class FPSDisplay : MonoBehaviour
{
	float deltaTime = 0.0f;
	
	void Update()
	{
		// Moving average that moves 10% toward each new frame time: from 0.020 and a 0.030 frame
		// it goes to 0.021.
		deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
	}

	
	void OnGUI()
	{
		int w = Screen.width, h = Screen.height;
		
		GUIStyle style = new GUIStyle();
		
		// Label height and font size are 2% of screen height with integer division; 1080 gives 21.
		Rect rect = new Rect(0, 0, w , h * 2 / 100);
		style.alignment = TextAnchor.UpperLeft;
		style.fontSize = h * 2 / 100;
		style.normal.textColor = new Color (0.0f, 0.0f, 0.5f, 1.0f);
		float msec = deltaTime * 1000.0f;
		float fps = 1.0f / deltaTime;
		string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
		
		GUI.Label(rect, text, style);

		if (GUI.Button (new Rect (50, 0, 50, 50), "Book")) {
			Dictionary<string, string> payload = new Dictionary<string,string>();
			payload.Add ("cid", "21645");
			NavigationEventRequestedSC navRequest = new NavigationEventRequestedSC("BookPlayerMain", payload, false);
			Transmitter.instance.Send<NavigationEventRequestedSC>(navRequest);
		}
	}
}
