using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// Blocks (or frees) drawing input; the view waits the duration before the next command.
	/// </summary>
	public class BlockDrawingInputOC : OutputCommand
	{
		public BlockDrawingInputOC()
		{
		}

		public BlockDrawingInputOC(bool isBlocked, float duration = 0f, int tick = 0) : base(tick)
		{
			this.isBlocked = isBlocked;
			this.duration = duration;
		}

		public bool isBlocked { get; set; }

		public float duration { get; set; }

		protected override float Execute(View view)
		{
			return duration;
		}
	}
}
