/*
 * Input command that builds a new FreeDrawModel, lets the base class initialise it, and returns
 * that model's start commands.
 */
using CYDAVIK.ArtActivities.UI;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using System.Collections.Generic;

namespace CYDAVIK.Art.V1.FreeDraw
{
    public class FreeDrawCreateNewModelIC : CreateNewDrawingModelArtToolboxIC
    {
        public FreeDrawCreateNewModelIC()
        {
        }

        protected override List<OutputCommand> Execute(Model oldModel)
        {
            FreeDrawModel newModel = new FreeDrawModel();
            // Base initialisation runs before GetStartModelCommands, so those commands see a
            // prepared model.
            base.InitDrawingModel(newModel);

            return newModel.GetStartModelCommands();
        }
    } // end of class FreeDrawCreateNewModelIC

} // end of namespace CYDAVIK.Art.V1.FreeDraw
