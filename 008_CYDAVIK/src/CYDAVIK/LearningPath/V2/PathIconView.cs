/*
 * A Unity view that shows one of two child icons, one for the complete state and one for the
 * incomplete state. The IsComplete setter stores the flag and switches both children to match. The
 * two explicit interface methods forward to the base class, so code holding only the interface can
 * start and stop coroutines on this component.
 */
using CYDAVIK.IOC.V1.UI;
using System.Collections;
using UnityEngine;

namespace CYDAVIK.LearningPath.V2
{
	public class PathIconView : View, IPathIconView
	{
		[ChildReference( "Complete" )] private GameObject m_completeIcon;
		[ChildReference( "Incomplete" )] private GameObject m_incompleteIcon;
		private bool m_isComplete;

		public bool IsComplete
		{
			get { return m_isComplete; }
			set
			{
				m_isComplete = value;
				// The complete icon is switched only when that child reference was found. The
				// incomplete icon is always set to the opposite of the flag.
				if( m_completeIcon != null )
				{
					m_completeIcon.SetActive( m_isComplete );
				}
				m_incompleteIcon.SetActive( !m_isComplete );
			}
		}

		Coroutine ILearningPathView.StartCoroutine( IEnumerator co )
		{
			return base.StartCoroutine( co );
		}

		void ILearningPathView.StopCoroutine( IEnumerator co )
		{
			base.StopCoroutine( co );
		}
	}
}
