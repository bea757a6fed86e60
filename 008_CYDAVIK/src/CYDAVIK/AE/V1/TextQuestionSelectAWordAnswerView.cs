/*
 * An answer view that only exposes a drop zone and a drop item for other code to use.
 */
namespace CYDAVIK.AE.V1 
{
	public class TextQuestionSelectAWordAnswerView : AnswerView 
	{

		public DropZone _dropZone;
        public AnswerDropItem _dropItem;

	}
}
