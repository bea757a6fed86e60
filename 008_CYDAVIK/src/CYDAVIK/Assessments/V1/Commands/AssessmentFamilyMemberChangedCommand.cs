/*
 * A data-free command whose type alone is the signal; its constructor does nothing.
 */
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using UnityEngine.UI;

namespace CYDAVIK.Assessments.V1.Commands
{

	public class AssessmentFamilyMemberChangedCommand : ICommand
	{
		public AssessmentFamilyMemberChangedCommand()
		{

		}
	}
}
