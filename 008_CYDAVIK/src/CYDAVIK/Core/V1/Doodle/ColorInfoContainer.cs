using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// A palette: colours by id and the id of the active one.
	/// </summary>
	public class ColorInfoContainer : SerializableContainer<ColorInfo>
	{
		public int ActiveColorId { get; set; }
	}
}
