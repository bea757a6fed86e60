/*
 * Carries the result of a container switch, meaning the selected ToolContainer and the toolbox's
 * container ids, to the view side of the command framework. Its Execute does no view work.
 */
using System.Collections.Generic;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;
using UnityEngine.SceneManagement;


namespace CYDAVIK.ArtActivities.UI.ArtTollBox
{
	public class SelectDrawingModeContainerOC : OutputCommand
	{
		public SelectDrawingModeContainerOC(){}

		public SelectDrawingModeContainerOC(ToolContainer selectedToolContainer, List<int> toolContainerIds)
		{
			this.toolContainerIds = toolContainerIds;
			this.selectedToolContainer = selectedToolContainer;
		}


		public ToolContainer selectedToolContainer
		{ get; set; }

		public List<int> toolContainerIds
		{ get; set; }

		/// <summary>
		/// Prints the container's runtime type name and then its own ToString.
		/// selectedToolContainer must be non-null when this is called, as with the parameterless
		/// constructor it stays null.
		/// </summary>
		public override string ToString()
		{
			return string.Format ("{0}:{1},{2}", this.GetType().Name, 
			                      selectedToolContainer.GetType().Name, selectedToolContainer);
		}		
		
		protected override float Execute(View view)
		{
			return 0.0f;
		}		
	}
}
