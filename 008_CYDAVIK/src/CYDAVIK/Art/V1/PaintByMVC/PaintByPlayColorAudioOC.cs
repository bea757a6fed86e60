/*
 * Output command that carries a color; its Execute does no view work and returns 0.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Art.V1.PaintByMVC
{
    public class PaintByPlayColorAudioOC : OutputCommand
    {
		public PaintByPlayColorAudioOC()
		{
		}

		public PaintByPlayColorAudioOC( UnityEngine.Color color )
        {
            this.color = color;
        }

		public UnityEngine.Color color { get; set; }

        protected override float Execute(View view)
        {
            return 0f;
        }
    }
}
