

using UnityEngine;
using UnityEngine.UI;

using TMPro;

using DG.Tweening;

namespace CYDAVIK.AE.V1
{
	/// <summary>
	/// For the singleton card, these references point at the single instantiated card. For a
	/// prefab, they point at its own root tree.
	/// </summary>
	public interface ICardView : CYDAVIK.UIServices.V1.Interfaces.IView
	{
		/// <summary>
		/// Gets and sets a reference to the card object of this prefab controller, for the
		/// question card singleton, this will represent the instantiated single card.
		/// </summary>
		Transform CardObject { get; set; }

		/// <summary>
		/// Gets and sets a reference to the back image object in the 
		/// QuestionCard, for the singleton it is for the instantiated piece
		/// only.
		/// </summary>
		Transform BackImage { get; set; }

		/// <summary>
		/// Gets and sets a reference to the back complete image
		/// object in the QuestionCard, for the singleton it is for the
		/// instantiated piece only.
		/// </summary>
		Transform BackCompleteImage { get; set; }

		/// <summary>
		/// Gets and sets a reference to the container for a question.  In
		/// the case of a prefab this is the root object due to the
		/// reference tree being the instantiated asset only.  In the
		/// case of the question card singleton, it is an actual single
		/// question container object.
		/// </summary>
		Transform QuestionContainer { get; set; }
	}
}
