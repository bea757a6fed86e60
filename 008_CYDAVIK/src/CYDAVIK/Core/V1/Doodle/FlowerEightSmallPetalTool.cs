/*
 * Supplies outline points for a FreePoligoneShapeTool with hardness fixed at 1f.
 * CreateRelativePoint fills a fresh list with 48 constant vertices and divides each by 32.
 * CreateRelativePoint_star instead takes points from the base class's regular-polygon helper and
 * scales every even-indexed one by relativeInnerRadius. Both methods store their result in the
 * inherited relativePoints, so the one called last determines the outline kept.
 */
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	public class FlowerEightSmallPetalTool : FreePoligoneShapeTool
	{
		/// <summary>
		/// Without arguments, numberOfRay is 0 and relativeInnerRadius 0f, so
		/// CreateRelativePoint_star would request no points until both are assigned.
		/// </summary>
		public FlowerEightSmallPetalTool ()
		{
		}

		/// <summary>
		/// Passes 1f as the base hardness; numberOfRay and relativeInnerRadius are read only by
		/// CreateRelativePoint_star.
		/// </summary>
		public FlowerEightSmallPetalTool (int id, int size, float initialRotation, 
			bool keepAspectRatio, bool fromCenter, 
			int numberOfRay, float relativeInnerRadius) : base(id, size, initialRotation, keepAspectRatio, fromCenter, 1f)
		{
			this.numberOfRay = numberOfRay;
			this.relativeInnerRadius = relativeInnerRadius;
		}

		public int numberOfRay { get; set; }

		public float relativeInnerRadius { get; set; }

		/// <summary>
		/// Always false for this tool, independent of its settings.
		/// </summary>
		public override bool DoesNeedActiveLayerForDraw ()
		{
			return false;
		}

		public override List<Vector2> CreateRelativePoint()
		{	
			// Built anew on each call, so the division below applies once per call and never
			// accumulates.
			List<Vector2> form = new List<Vector2>();
			form.Add(new Vector2 (24.9748f,-16.1323f));
			form.Add(new Vector2 (25.6387f,-12.0039f));
			form.Add(new Vector2 (24.7461f,-7.8848f));
			form.Add(new Vector2 (27.8572f,-5.0414f));
			form.Add(new Vector2 (29.7041f,-1.2899f));
			form.Add(new Vector2 (30.1017f,2.5418f));
			form.Add(new Vector2 (29.0672f,6.2526f));
			form.Add(new Vector2 (26.6174f,9.6412f));
			form.Add(new Vector2 (23.0736f,11.9227f));
			form.Add(new Vector2 (23.2628f,16.1332f));
			form.Add(new Vector2 (21.9161f,20.0918f));
			form.Add(new Vector2 (19.4878f,23.0825f));
			form.Add(new Vector2 (16.1323f,24.9748f));
			form.Add(new Vector2 (12.0039f,25.6387f));
			form.Add(new Vector2 (7.8848f,24.7461f));
			form.Add(new Vector2 (5.0414f,27.8572f));
			form.Add(new Vector2 (1.2899f,29.7041f));
			form.Add(new Vector2 (-2.5418f,30.1017f));
			form.Add(new Vector2 (-6.2526f,29.0672f));
			form.Add(new Vector2 (-9.6412f,26.6174f));
			form.Add(new Vector2 (-11.9227f,23.0736f));
			form.Add(new Vector2 (-16.1332f,23.2628f));
			form.Add(new Vector2 (-20.0918f,21.9161f));
			form.Add(new Vector2 (-23.0825f,19.4878f));
			form.Add(new Vector2 (-24.9748f,16.1323f));
			form.Add(new Vector2 (-25.6387f,12.0039f));
			form.Add(new Vector2 (-24.7461f,7.8848f));
			form.Add(new Vector2 (-27.8572f,5.0414f));
			form.Add(new Vector2 (-29.7041f,1.2899f));
			form.Add(new Vector2 (-30.1017f,-2.5418f));
			form.Add(new Vector2 (-29.0672f,-6.2526f));
			form.Add(new Vector2 (-26.6174f,-9.6412f));
			form.Add(new Vector2 (-23.0736f,-11.9227f));
			form.Add(new Vector2 (-23.2628f,-16.1332f));
			form.Add(new Vector2 (-21.9161f,-20.0918f));
			form.Add(new Vector2 (-19.4878f,-23.0825f));
			form.Add(new Vector2 (-16.1323f,-24.9749f));
			form.Add(new Vector2 (-12.0039f,-25.6387f));
			form.Add(new Vector2 (-7.8848f,-24.7461f));
			form.Add(new Vector2 (-5.0414f,-27.8572f));
			form.Add(new Vector2 (-1.2899f,-29.7041f));
			form.Add(new Vector2 (2.5418f,-30.1017f));
			form.Add(new Vector2 (6.2526f,-29.0672f));
			form.Add(new Vector2 (9.6413f,-26.6174f));
			form.Add(new Vector2 (11.9227f,-23.0736f));
			form.Add(new Vector2 (16.1332f,-23.2628f));
			form.Add(new Vector2 (20.0918f,-21.9161f));
			form.Add(new Vector2 (23.0825f,-19.4878f));

			// Each point is divided by 32 in both coordinates; for example, (24.9748, -16.1323)
			// becomes about (0.7805, -0.5041).
			for (int i = 0; i < form.Count; i++)
			{
				form [i] = form [i] / 32f; 
			}

			// Replaces whatever relativePoints held, including an outline from
			// CreateRelativePoint_star.
			relativePoints = form;
			return relativePoints;
		}

		public  List<Vector2> CreateRelativePoint_star()
		{
			// Requests 2 × numberOfRay points from the base helper, starting at initialRotation.
			relativePoints = GetPointForRegularPolygoneR1In00 (2 * numberOfRay, initialRotation);

			for (int i = 0; i < relativePoints.Count; i++) {
				// Only indices 0, 2, 4 and so on are scaled. With numberOfRay 5 the list has 10
				// points, and a radius of 0.25 shrinks points 0, 2, 4, 6 and 8 to a quarter of
				// their distance from the origin while the odd ones stay put.
				if (i % 2 == 0) {
					relativePoints [i] = new Vector2 (relativePoints [i].x * relativeInnerRadius, relativePoints [i].y * relativeInnerRadius);
				}
			}

			return relativePoints;
		}
	}
}
