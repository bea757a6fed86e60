/*
 * Sprites and tints set in the inspector, which the audio player view swaps between for its button
 * and fill.
 */
using UnityEngine;

public class AudioPlayerViewConfig : MonoBehaviour
{
	[SerializeField] public Sprite PlayButtonSprite;
	[SerializeField] public Sprite PauseButtonSprite;
	[SerializeField] public Color ColorEnabled;
	[SerializeField] public Color ColorDisabled;
	[SerializeField] public Color ColorInvisible;
}
