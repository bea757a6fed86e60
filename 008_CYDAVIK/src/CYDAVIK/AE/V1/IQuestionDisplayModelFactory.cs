using System;
using UnityEngine;

namespace CYDAVIK.AE.V1
{
	/// <summary>
	/// The model arrives through the callback, not as a return value.
	/// </summary>
	public interface IQuestionDisplayModelFactory
	{
		/// <summary>
		/// Creates the card.
		/// </summary>
		/// <param name="callback">A callback method for when the object is created.</param>
		void CreateCard(Action<QuestionDisplayModel> callback);
	}
}
