namespace CYDAVIK.Glossary.V1.JSON
{
	/// <summary>
	/// The glossary shown by the book player, one entry per word.
	/// </summary>
	public class JsonGlossary
	{
		public JsonGlossaryWord[] Words { get; set; }
	}
}
