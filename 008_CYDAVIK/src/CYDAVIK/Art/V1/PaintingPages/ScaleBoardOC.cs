/*
 * An output command holding the main layer's texture; its Execute does nothing on the view and
 * returns 0.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Art.V1.PaintingPages
{
    public class ScaleBoardOC : OutputCommand
    {
        public ScaleBoardOC()
        {
        }

        public ScaleBoardOC(Texture2D mainLayerTexture)
        {
            this.mainLayerTexture = mainLayerTexture;
        }

        public Texture2D mainLayerTexture { get; set; }

        public override string ToString()
        {
            return string.Format("{0}", GetType().Name);
        }

        protected override float Execute(View view)
        {
            return 0;
        }
    }
}
