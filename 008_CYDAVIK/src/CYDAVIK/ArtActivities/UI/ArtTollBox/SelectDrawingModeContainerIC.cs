/*
 * An undoable input command that switches the drawing model's toolbox to another tool container.
 * Execute saves the currently selected container id in oldToolContainerId and then writes the new
 * one, so UnExecute can write the saved id back. Both return one SelectDrawingModeContainerOC
 * built from the toolbox's current tools and child ids after the change. Execute must run before
 * UnExecute, because only Execute fills oldToolContainerId.
 */
using System.Collections.Generic;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;
using UnityEngine.SceneManagement;


namespace CYDAVIK.ArtActivities.UI.ArtTollBox
{
	public class SelectDrawingModeContainerIC : InputCommand
	{
		public SelectDrawingModeContainerIC(){}

		public SelectDrawingModeContainerIC(int toolIndex)
		{
			toolContainerId = toolIndex;
		}

		public int toolContainerId
		{ get; set; }


		public int oldToolContainerId
		{ get; set; }

		public override string ToString()
		{
			return string.Format ("{0}:{1}", this.GetType().Name, toolContainerId);
		}


		protected override List<CYDAVIK.Core.V1.Frameworks.MonoMVC.OutputCommand> Execute(CYDAVIK.Core.V1.Frameworks.MonoMVC.Model modelBase)
		{
			// The model must be a DrawingModel; otherwise the as cast yields null and the toolbox
			// access below throws.
			DrawingModel model = modelBase as DrawingModel;
			var toolbox = model.toolbox;

			// Read before the overwrite on the next step; if the two steps swapped, undo would
			// restore the new id.
			oldToolContainerId = toolbox.selectedToolContainerId;

			toolbox.selectedToolContainerId = toolContainerId;


			return new List<OutputCommand>
			{
				new SelectDrawingModeContainerOC(model.toolbox.GetCurrentTools(), toolbox.GetChildrenIds())
			};
		}


		protected override List<CYDAVIK.Core.V1.Frameworks.MonoMVC.OutputCommand> UnExecute(CYDAVIK.Core.V1.Frameworks.MonoMVC.Model modelBase)
		{
			DrawingModel model = modelBase as DrawingModel;
			var toolbox = model.toolbox;
			// Example: select 2 while 4 is active, so Execute saves 4; UnExecute sets it back to
			// 4.
			toolbox.selectedToolContainerId = oldToolContainerId;

			return new List<OutputCommand>
			{
				new SelectDrawingModeContainerOC(model.toolbox.GetCurrentTools(), toolbox.GetChildrenIds())
			};
		}
	}


}
