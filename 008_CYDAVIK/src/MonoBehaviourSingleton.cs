/*
 * Gives each MonoBehaviour subclass type one shared instance. The first object to run Awake claims
 * it and later ones remove their own component. The instance property falls back to
 * FindObjectOfType when nothing has claimed it yet.
 */
using System;
using UnityEngine;
public class MonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	public static T instance
	{
		get
		{
			if (MonoBehaviourSingleton<T>.m_instance == null)
			{
				MonoBehaviourSingleton<T>.m_instance = UnityEngine.Object.FindObjectOfType<T>();
			}
			return MonoBehaviourSingleton<T>.m_instance;
		}
	}
	protected virtual void Awake()
	{
		if (MonoBehaviourSingleton<T>.m_instance == null || MonoBehaviourSingleton<T>.m_instance == (this as T))
		{
			MonoBehaviourSingleton<T>.m_instance = (this as T);
			return;
		}
		Debug.LogWarningFormat("An instance of type {0} already exists. Deleting new instance", new object[]
		{
			base.GetType().Name
		});
		// Destroys only this component, not its GameObject.
		UnityEngine.Object.Destroy(this);
	}
	private static T m_instance;
}
