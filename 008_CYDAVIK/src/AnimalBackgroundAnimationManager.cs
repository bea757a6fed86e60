/*
 * Holds at most one background animation instance under this object, created from a prefab and
 * swapped out when a new one is requested. Pause, Stop and Play act on that instance's
 * GAFMovieClip, and a private playing flag makes repeated calls do nothing. InstantiateBGAnimation
 * must run before the other calls.
 */
using UnityEngine;
using GAF.Core;

public class AnimalBackgroundAnimationManager : MonoBehaviour
{
	/// <summary>
	/// The instance created by InstantiateBGAnimation; it stays null until then.
	/// </summary>
	private GameObject m_currentAnimObject;
	private bool m_isPlaying;

	/// <summary>
	/// Serialized prefab reference; InstantiateBGAnimation uses its parameter instead, which hides
	/// this field.
	/// </summary>
	public GameObject animPrefab;

	void Start()
	{

	}

	public void InstantiateBGAnimation(GameObject animPrefab)
	{
		// replace any animation already shown
		if (m_currentAnimObject != null)
		{
			Destroy(m_currentAnimObject);
		}

		// Because SetParent below keeps local values, (-512, 384) ends up as the offset from this
		// object.
		m_currentAnimObject = Instantiate(animPrefab, new Vector3(-512.0f, 384.0f), Quaternion.Euler(0.0f, 0.0f, 0.0f));
		m_currentAnimObject.transform.SetParent(transform, false);
		// The flag is set on the assumption that the new clip starts playing by itself; nothing
		// here calls play().
		m_isPlaying = true;
	}

	public void Pause()
	{
		// The flag guards each call, so calling Pause twice, or Stop after Pause, reaches the clip
		// only once.
		if (m_isPlaying)
		{
			m_currentAnimObject.GetComponent<GAFMovieClip>().pause();
			m_isPlaying = false;
		}
	}

	public void Stop()
	{
		if (m_isPlaying)
		{
			m_currentAnimObject.GetComponent<GAFMovieClip>().stop();
			m_isPlaying = false;
		}
	}

	public void Play()
	{
		if (!m_isPlaying)
		{
			m_currentAnimObject.GetComponent<GAFMovieClip>().play();
			m_isPlaying = true;
		}
	}

	public bool IsPlaying()
	{
		return m_isPlaying;
	}
}
