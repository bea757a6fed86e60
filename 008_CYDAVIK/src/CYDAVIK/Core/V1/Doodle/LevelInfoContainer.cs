/*
 * A SerializableContainer of LevelInfo that adds no members.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	public class LevelInfoContainer : SerializableContainer<LevelInfo>
	{
	}
}
