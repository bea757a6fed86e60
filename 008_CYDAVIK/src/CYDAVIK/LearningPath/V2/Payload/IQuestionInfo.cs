/*
 * Quiz question with an id, question text and sound, three answers each with an image and a sound,
 * the correct answer as an int, a final answer string, a correct sound and a difficulty.
 */
namespace CYDAVIK.LearningPath.V2.Payload
{
	public interface IQuestionInfo
	{
		int ID { get; }

		string Question { get; }
		string QuestionSound { get; }

		string Answer1 { get; }
		string Answer2 { get; }
		string Answer3 { get; }

		string Image1 { get; }
		string Image2 { get; }
		string Image3 { get; }

		string Sound1 { get; }
		string Sound2 { get; }
		string Sound3 { get; }

		int CorrectAnswer { get; }
		string FinalAnswer { get; }
		string CorrectSound { get; }

		int difficulty { get; }
	}
}
