using System.Collections.Generic;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// The toolMasks JSON: the names (Resources paths) of the tools' mask textures.
	/// </summary>
	public class ToolMasks
	{
		public List<string> mask_textures { get; set; }
	}
}
