/*
 * Builds a game-over modal from a Resources prefab, parents it to the modal canvas, optionally
 * plays a given clip, and returns it hidden.
 */
using CYDAVIK.Core.V1;
using CYDAVIK.Core.V1.UI;
using UnityEngine;

namespace CYDAVIK.Puzzles.V1.UI
{
	public class GameOverModal : Modal
	{
		public static readonly string PREFAB_NAME = "GameOverModal";
		
		[SerializeField] protected AudioSource m_audio;
		
		public class GameOverParameters : Parameters
		{
			public string m_prefabName;
			public AudioClip m_audioClip;
		}
		
		public static GameOverModal Create(UILayer uiLayer, object parameters)
		{
			GameOverParameters gameOverParameters = parameters as GameOverParameters;
			// Null or empty prefab names fall back to PREFAB_NAME.
			gameOverParameters.m_prefabName = string.IsNullOrEmpty(gameOverParameters.m_prefabName) ? PREFAB_NAME : gameOverParameters.m_prefabName;
			
			GameObject modal = Instantiate(Resources.Load(gameOverParameters.m_prefabName)) as GameObject;
			GameOverModal component = modal.GetComponent<GameOverModal>();
			// Passing false keeps the prefab's local layout instead of its world position.
			modal.transform.SetParent(uiLayer.modalCanvas.transform, false);
			
			if(gameOverParameters.m_audioClip != null)
			{
				component.m_audio.GetComponent<AudioSource>().clip = gameOverParameters.m_audioClip;
				component.m_audio.GetComponent<AudioSource>().Play();
			}
			
			// Returned hidden, so the caller must show it.
			component.Hide();
			return component;
		}

		/// <summary>
		/// Empty override makes the native back button do nothing here.
		/// </summary>
		public override void HandleNativeBackButtonPressed(){}
	}
}
