using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// One difficulty level of a dot-to-dot: whether lines are drawn by tapping the dots in turn
	/// and whether the helper circle shows the next dot.
	/// </summary>
	public class LevelInfo : SerializableObject
	{
		public LevelInfo()
		{
		}

		public LevelInfo(int id, bool isClickNeeded, bool isVisibleDotHelper) : base(id)
		{
			this.isClickNeeded = isClickNeeded;
			this.isVisibleDotHelper = isVisibleDotHelper;
		}

		public LevelInfo(int id, bool isClickNeeded, bool isVisibleDotHelper, int toolId) : this(id, isClickNeeded, isVisibleDotHelper)
		{
			this.toolId = toolId;
		}

		public bool isClickNeeded { get; set; }

		/// <summary>
		/// The drawing tool the level uses.
		/// </summary>
		public int toolId { get; set; }

		public bool isVisibleDotHelper { get; set; }
	}
}
