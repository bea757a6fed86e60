using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// The scene controller of a drawing activity; it hears the end of the activity.
	/// </summary>
	public class DrawingSceneController : SceneController, IMonoListener<EndActivityOC>
	{
		public virtual float HandleOC(EndActivityOC command)
		{
			return 0f;
		}
	}
}
