using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.SubjectPage
{
	/// <summary>
	/// Holds the subject page's header and icon sprites (Resources SpriteStoragePrefab) and looks
	/// them up by sprite name; an unknown or empty name gives null.
	/// </summary>
	public class SpriteStorage : MonoBehaviour
	{
		[SerializeField]
		private List<Sprite> m_sprites = new List<Sprite>();

		public static SpriteStorage Instance { get; private set; }

		public Sprite this[string spriteName]
		{
			get
			{
				if (string.IsNullOrEmpty(spriteName))
				{
					return null;
				}
				return m_sprites.Find(s => s != null && s.name == spriteName);
			}
		}

		private void Awake()
		{
			Instance = this;
		}

		private void OnDestroy()
		{
			if (Instance == this)
			{
				Instance = null;
			}
		}
	}
}
