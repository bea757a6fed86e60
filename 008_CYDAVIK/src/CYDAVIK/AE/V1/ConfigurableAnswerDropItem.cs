/*
 * Lets code swap the four state sprites of an answer chip; the displayed image changes only at the
 * next drag, drop or press.
 */
using UnityEngine;

namespace CYDAVIK.AE.V1 {
	public class ConfigurableAnswerDropItem : AnswerDropItem {
		public void SetSprites(Sprite _default, Sprite _dragging, Sprite _selected, Sprite _press) { 
			_defaultSprite = _default;
			_draggingSprite = _dragging;
			_selectedSprite = _selected;
			_pressSprite = _press;
		}
	}
}
