namespace CYDAVIK.Glossary.V1.JSON
{
	/// <summary>
	/// One glossary word: its definition, the picture's asset name in the glossary bundle and the
	/// path of its sound.
	/// </summary>
	public class JsonGlossaryWord
	{
		public string Word { get; set; }
		public string Definition { get; set; }
		public string Image { get; set; }
		public string Sound { get; set; }
	}
}
