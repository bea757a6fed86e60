/*
 * Switches a puzzle background between two variants: enabling the stroke object hides the
 * no-stroke object and vice versa, and either reference may be left unassigned.
 */
using UnityEngine;

namespace CYDAVIK.Puzzles.V1
{
	/// <summary>
	/// Puzzle background controller behaviour.
	/// </summary>
	public class PuzzleBackgroundController : MonoBehaviour
	{
		[SerializeField]
		private GameObject m_stroke;

		[SerializeField]
		private GameObject m_noStroke;

		public void SetStroke(bool enable)
		{
			if (m_stroke != null) {
				m_stroke.SetActive (enable);
			}

			if (m_noStroke != null) {
				m_noStroke.SetActive (!enable);
			}
		}
	}
}
