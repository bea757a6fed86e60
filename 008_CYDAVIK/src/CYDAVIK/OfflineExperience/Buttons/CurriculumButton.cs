/*
 * Adds no members, so it behaves as the OfflineExperienceButton it extends.
 */
using UnityEngine;

namespace CYDAVIK.OfflineExperience.Buttons
{
	public class CurriculumButton : OfflineExperienceButton
	{

	}
}
