/*
 * A drawing document that also carries the current paint-by level; GetCurrentLevel returns that
 * property, which is null until it is set.
 */
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Art.V1.PaintByMVC
{
	public class PaintByDocument : DrawingDocument
    {
        public PaintByLevelInfo level { get; set; }

        public PaintByLevelInfo GetCurrentLevel()
		{
            return level;
		}
	}
}
