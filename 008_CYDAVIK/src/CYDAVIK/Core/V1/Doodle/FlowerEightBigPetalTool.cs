/*
 * Supplies outline points for a FreePoligoneShapeTool, with a hardness the caller can choose.
 * CreateRelativePoint returns a fixed 48-vertex outline scaled down by 32.
 * CreateRelativePoint_star derives an alternative outline from the base regular-polygon helper by
 * shrinking every other vertex. Each method writes its result into the inherited relativePoints,
 * so the last call made wins.
 */
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	public class FlowerEightBigPetalTool : FreePoligoneShapeTool
	{
		/// <summary>
		/// numberOfRay stays 0 and relativeInnerRadius 0f here, so CreateRelativePoint_star would
		/// request 0 helper points unless they are set first.
		/// </summary>
		public FlowerEightBigPetalTool ()
		{
		}

		/// <summary>
		/// hardness defaults to 1f when omitted and is passed straight to the base; the ray count
		/// and inner radius only affect CreateRelativePoint_star.
		/// </summary>
		public FlowerEightBigPetalTool (int id, int size, float initialRotation, 
			bool keepAspectRatio, bool fromCenter, 
			int numberOfRay, float relativeInnerRadius, float hardness = 1f) : base(id, size, initialRotation, keepAspectRatio, fromCenter, hardness)
		{
			this.numberOfRay = numberOfRay;
			this.relativeInnerRadius = relativeInnerRadius;
		}

		public int numberOfRay { get; set; }

		public float relativeInnerRadius { get; set; }

		/// <summary>
		/// Returns false unconditionally for this tool.
		/// </summary>
		public override bool DoesNeedActiveLayerForDraw ()
		{
			return false;
		}

		public override List<Vector2> CreateRelativePoint()
		{			
			// A new list is filled on every call, so repeated calls give the same scaled outline
			// rather than shrinking it again.
			List<Vector2> form = new List<Vector2>();
			form.Add(new Vector2 (26.6706f,-7.6933f));
			form.Add(new Vector2 (26.2737f,-10.8829f));
			form.Add(new Vector2 (24.299f,-13.419f));
			form.Add(new Vector2 (20.8134f,-15.1398f));
			form.Add(new Vector2 (15.884f,-15.884f));
			form.Add(new Vector2 (15.1398f,-20.8134f));
			form.Add(new Vector2 (13.419f,-24.299f));
			form.Add(new Vector2 (10.8829f,-26.2737f));
			form.Add(new Vector2 (7.6933f,-26.6706f));
			form.Add(new Vector2 (4.0118f,-25.4228f));
			form.Add(new Vector2 (0f,-22.4633f));
			form.Add(new Vector2 (-4.0118f,-25.4228f));
			form.Add(new Vector2 (-7.6933f,-26.6706f));
			form.Add(new Vector2 (-10.8829f,-26.2737f));
			form.Add(new Vector2 (-13.419f,-24.299f));
			form.Add(new Vector2 (-15.1398f,-20.8134f));
			form.Add(new Vector2 (-15.8839f,-15.884f));
			form.Add(new Vector2 (-20.8134f,-15.1398f));
			form.Add(new Vector2 (-24.299f,-13.419f));
			form.Add(new Vector2 (-26.2737f,-10.8829f));
			form.Add(new Vector2 (-26.6706f,-7.6933f));
			form.Add(new Vector2 (-25.4228f,-4.0118f));
			form.Add(new Vector2 (-22.4633f,-0f));
			form.Add(new Vector2 (-25.4228f,4.0118f));
			form.Add(new Vector2 (-26.6706f,7.6933f));
			form.Add(new Vector2 (-26.2737f,10.8829f));
			form.Add(new Vector2 (-24.299f,13.419f));
			form.Add(new Vector2 (-20.8134f,15.1398f));
			form.Add(new Vector2 (-15.884f,15.8839f));
			form.Add(new Vector2 (-15.1398f,20.8134f));
			form.Add(new Vector2 (-13.419f,24.299f));
			form.Add(new Vector2 (-10.8829f,26.2737f));
			form.Add(new Vector2 (-7.6933f,26.6706f));
			form.Add(new Vector2 (-4.0118f,25.4228f));
			form.Add(new Vector2 (-0f,22.4633f));
			form.Add(new Vector2 (4.0118f,25.4228f));
			form.Add(new Vector2 (7.6933f,26.6706f));
			form.Add(new Vector2 (10.8829f,26.2737f));
			form.Add(new Vector2 (13.419f,24.299f));
			form.Add(new Vector2 (15.1398f,20.8134f));
			form.Add(new Vector2 (15.884f,15.884f));
			form.Add(new Vector2 (20.8134f,15.1398f));
			form.Add(new Vector2 (24.299f,13.419f));
			form.Add(new Vector2 (26.2737f,10.8829f));
			form.Add(new Vector2 (26.6706f,7.6933f));
			form.Add(new Vector2 (25.4228f,4.0118f));
			form.Add(new Vector2 (22.4633f,0f));
			form.Add(new Vector2 (25.4228f,-4.0118f));

			// Each vector is divided component-wise by 32; (26.6706, -7.6933) becomes about
			// (0.8335, -0.2404).
			for (int i = 0; i < form.Count; i++)
			{
				form [i] = form [i] / 32f; 
			}

			// Overwrites relativePoints, dropping any outline stored earlier by either method.
			relativePoints = form;
			return relativePoints;
		}

		public  List<Vector2> CreateRelativePoint_star()
		{
			// The helper is asked for 2 × numberOfRay points, rotated by initialRotation.
			relativePoints = GetPointForRegularPolygoneR1In00 (2 * numberOfRay, initialRotation);

			for (int i = 0; i < relativePoints.Count; i++) {
				// Even-indexed points are multiplied by relativeInnerRadius and odd ones stay as
				// returned. For example, numberOfRay 3 gives 6 points, and with a radius of 0.4,
				// points 0, 2 and 4 end at 40% of their distance from the origin.
				if (i % 2 == 0) {
					relativePoints [i] = new Vector2 (relativePoints [i].x * relativeInnerRadius, relativePoints [i].y * relativeInnerRadius);
				}
			}

			return relativePoints;
		}
	}
}
