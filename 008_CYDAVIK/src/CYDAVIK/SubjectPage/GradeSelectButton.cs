using System;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.SubjectPage
{
	/// <summary>
	/// Added to a grade button of the grade selector; a click raises gradeSelected with the grade
	/// key and its prefix, e.g. ("Kindergarten", "kind").
	/// </summary>
	public class GradeSelectButton : MonoBehaviour
	{
		private string m_gradeKey;
		private string m_gradePrefix;

		public event Action<string, string> gradeSelected;

		public void Initialize(string gradeKey, string gradePrefix)
		{
			m_gradeKey = gradeKey;
			m_gradePrefix = gradePrefix;
			Button button = GetComponent<Button>();
			if (button != null)
			{
				button.onClick.RemoveListener(OnClicked);
				button.onClick.AddListener(OnClicked);
			}
		}

		private void OnClicked()
		{
			if (gradeSelected != null)
			{
				gradeSelected(m_gradeKey, m_gradePrefix);
			}
		}
	}
}
