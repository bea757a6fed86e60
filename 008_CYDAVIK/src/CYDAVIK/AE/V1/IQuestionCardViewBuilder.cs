
using System;

using UnityEngine;
using UnityEngine.UI;

using TMPro;

using DG.Tweening;

namespace CYDAVIK.AE.V1
{
	/// <summary>
	/// A collection of views that are shown to the user in the Assessments experience
	/// </summary>
	public interface IQuestionCardViewBuilder : IDisposable
	{
		/// <summary>
		/// Provides access to the dictionary containing the question card protos
		/// </summary>
		/// <returns>The proto by identifier.</returns>
		/// <param name="id">Identifier.</param>
		GameObject GetProtoById(int id);
	}
}
