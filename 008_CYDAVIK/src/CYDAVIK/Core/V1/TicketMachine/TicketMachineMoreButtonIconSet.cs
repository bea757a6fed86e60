/*
 * A serializable set of six category icons that rebuilds a string-to-sprite lookup after Unity
 * deserializes it. Category names are resolved through that lookup, with the puzzle icon as the
 * fallback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace CYDAVIK.Core.V1.TicketMachine
{
	[System.Serializable]
	public class TicketMachineMoreButtonIconSet : ISerializationCallbackReceiver
	{
		[SerializeField] Sprite m_ArtIcon;
		[SerializeField] Sprite m_BooksIcon;
		[SerializeField] Sprite m_PuzzleIcon;
		[SerializeField] Sprite m_GamesIcon;
		[SerializeField] Sprite m_ShoppingIcon;
		[SerializeField] Sprite m_SongsIcon;
		Dictionary<string, Sprite> m_lookupDict;

		#region ISerializationCallbackReceiver implementation
		public void OnBeforeSerialize() { }

		/// <summary>
		/// The lookup is rebuilt on every deserialization, so edits to the serialized sprite fields
		/// reach it. Until this runs, m_lookupDict is null.
		/// </summary>
		public void OnAfterDeserialize()
		{
			m_lookupDict = new Dictionary<string, Sprite>
			{
				{"art", m_ArtIcon},
				{"books", m_BooksIcon},
				{"puzzle", m_PuzzleIcon},
				{"games", m_GamesIcon},
				{"shopping", m_ShoppingIcon},
				{"songs", m_SongsIcon}
			};
		}
		#endregion

		public Sprite GetSprite(string key)
		{
			// The key is lowercased and trimmed, so " Books " matches "books". A null key throws
			// here.
			key = key.ToLower().Trim();
			if (!m_lookupDict.ContainsKey(key))
			{
				// Unknown names return the puzzle icon rather than null.
				return m_PuzzleIcon;
			}
			return m_lookupDict[key];
		}
	}
}
