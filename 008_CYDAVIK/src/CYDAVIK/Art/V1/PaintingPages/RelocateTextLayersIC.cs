/*
 * An input command kept out of history that wraps the model's current drawing document in a
 * RelocateTextLayerOC. Undo has nothing to reverse, so UnExecute returns an empty list.
 */
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using System.Collections.Generic;

namespace CYDAVIK.Art.V1.PaintingPages
{
    public class RelocateTextLayersIC : CreateNewDocumentIC
    {
        public RelocateTextLayersIC()
        {
        }

        public RelocateTextLayersIC(int textLayerId, string text)
        {
            this.textLayerId = textLayerId;
            this.text = text;
        }

        public int textLayerId { get; set; }

        public bool rasterized { get; set; }

        public string text { get; set; }

        public override bool IsCommandForHistory()
        {
            return false;
        }

        public override string ToString()
        {
            // For example, textLayerId 3 with text "abc" gives "NewDoc:(3,abc)".
            return string.Format("NewDoc:({0},{1})", textLayerId, text);
        }

        protected override List<OutputCommand> Execute(Model modelBase)
        {
            // The model must be a DrawingModel; the as-cast yields null otherwise, and the next
            // line would then throw.
            var model = modelBase as DrawingModel;
            var doc = model.GetDrawingDocument();

            return new List<OutputCommand>
            {
                new RelocateTextLayerOC(doc)
            };
        }

        /// <summary>
        /// No output commands are produced on undo.
        /// </summary>
        protected override List<OutputCommand> UnExecute(Model model)
        {
            var oc = new List<OutputCommand>();

            return oc;
        }
    }
}
