namespace CYDAVIK.Glossary.V1.Core
{
	/// <summary>
	/// Prefabs of the glossary UI, loaded from the "GlossaryUI" bundle.
	/// </summary>
	public struct GlossaryUIPrefabs
	{
		public UnityEngine.Object m_uiGlossaryPanel;
		public UnityEngine.Object m_uiGlossaryCell;

		/// <summary>
		/// Unity's Object bool test is used, so destroyed prefabs count as not loaded.
		/// </summary>
		public bool IsEverythingLoaded ()
		{
			return m_uiGlossaryPanel && m_uiGlossaryCell;
		}

		public void ClearPrefabs ()
		{
			m_uiGlossaryPanel = null;
			m_uiGlossaryCell = null;
		}
	}
}
