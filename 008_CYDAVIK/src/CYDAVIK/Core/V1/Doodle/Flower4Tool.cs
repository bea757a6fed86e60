/*
 * Supplies outline points for a FreePoligoneShapeTool. CreateRelativePoint builds 48 fixed
 * vertices, divides each by 32 and stores the list in the inherited relativePoints before
 * returning it. CreateRelativePoint_star builds a different outline from the base class's
 * regular-polygon helper, pulling every other vertex inward. Both methods overwrite
 * relativePoints, so whichever runs last decides the stored outline.
 */
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	public class Flower4Tool : FreePoligoneShapeTool
	{
		/// <summary>
		/// Leaves numberOfRay at 0 and relativeInnerRadius at 0f until they are set, so
		/// CreateRelativePoint_star would ask the helper for 0 points.
		/// </summary>
		public Flower4Tool ()
		{
		}

		/// <summary>
		/// Hardness is fixed at 1f for the base; numberOfRay and relativeInnerRadius are read only
		/// by CreateRelativePoint_star.
		/// </summary>
		public Flower4Tool (int id, int size, float initialRotation, 
			bool keepAspectRatio, bool fromCenter, 
			int numberOfRay, float relativeInnerRadius) : base(id, size, initialRotation, keepAspectRatio, fromCenter, 1f)
		{
			this.numberOfRay = numberOfRay;
			this.relativeInnerRadius = relativeInnerRadius;
		}

		public int numberOfRay { get; set; }

		public float relativeInnerRadius { get; set; }

		/// <summary>
		/// Answers false unconditionally, whatever the tool's settings.
		/// </summary>
		public override bool DoesNeedActiveLayerForDraw ()
		{
			return false;
		}

		public override List<Vector2> CreateRelativePoint()
		{			
			// The table is rebuilt on every call, so the scaling below never compounds across
			// calls.
			List<Vector2> form = new List<Vector2>();
			form.Add(new Vector2 (26.4175f,-7.6203f));
			form.Add(new Vector2 (26.2737f,-10.8829f));
			form.Add(new Vector2 (24.0683f,-13.2916f));
			form.Add(new Vector2 (20.0344f,-14.5732f));
			form.Add(new Vector2 (14.8582f,-14.8582f));
			form.Add(new Vector2 (14.5732f,-20.0344f));
			form.Add(new Vector2 (13.2916f,-24.0683f));
			form.Add(new Vector2 (10.8829f,-26.2737f));
			form.Add(new Vector2 (7.6203f,-26.4175f));
			form.Add(new Vector2 (3.8617f,-24.4712f));
			form.Add(new Vector2 (0f,-21.0126f));
			form.Add(new Vector2 (-3.8617f,-24.4712f));
			form.Add(new Vector2 (-7.6203f,-26.4175f));
			form.Add(new Vector2 (-10.8829f,-26.2737f));
			form.Add(new Vector2 (-13.2916f,-24.0683f));
			form.Add(new Vector2 (-14.5732f,-20.0344f));
			form.Add(new Vector2 (-14.8582f,-14.8582f));
			form.Add(new Vector2 (-20.0344f,-14.5732f));
			form.Add(new Vector2 (-24.0683f,-13.2916f));
			form.Add(new Vector2 (-26.2737f,-10.8829f));
			form.Add(new Vector2 (-26.4175f,-7.6203f));
			form.Add(new Vector2 (-24.4712f,-3.8617f));
			form.Add(new Vector2 (-21.0126f,-0f));
			form.Add(new Vector2 (-24.4712f,3.8617f));
			form.Add(new Vector2 (-26.4175f,7.6203f));
			form.Add(new Vector2 (-26.2737f,10.8829f));
			form.Add(new Vector2 (-24.0683f,13.2916f));
			form.Add(new Vector2 (-20.0344f,14.5732f));
			form.Add(new Vector2 (-14.8582f,14.8582f));
			form.Add(new Vector2 (-14.5732f,20.0344f));
			form.Add(new Vector2 (-13.2916f,24.0683f));
			form.Add(new Vector2 (-10.8829f,26.2737f));
			form.Add(new Vector2 (-7.6203f,26.4175f));
			form.Add(new Vector2 (-3.8617f,24.4712f));
			form.Add(new Vector2 (-0f,21.0126f));
			form.Add(new Vector2 (3.8617f,24.4712f));
			form.Add(new Vector2 (7.6203f,26.4175f));
			form.Add(new Vector2 (10.8829f,26.2737f));
			form.Add(new Vector2 (13.2916f,24.0683f));
			form.Add(new Vector2 (14.5732f,20.0344f));
			form.Add(new Vector2 (14.8582f,14.8582f));
			form.Add(new Vector2 (20.0344f,14.5732f));
			form.Add(new Vector2 (24.0683f,13.2916f));
			form.Add(new Vector2 (26.2737f,10.8829f));
			form.Add(new Vector2 (26.4175f,7.6203f));
			form.Add(new Vector2 (24.4712f,3.8617f));
			form.Add(new Vector2 (21.0126f,0f));
			form.Add(new Vector2 (24.4712f,-3.8617f));

			// Divides both coordinates of each point by 32; for example, (26.4175, -7.6203)
			// becomes about (0.8255, -0.2381).
			for (int i = 0; i < form.Count; i++)
			{
				form [i] = form [i] / 32f; 
			}

			// Replaces any earlier outline in relativePoints, including one made by
			// CreateRelativePoint_star.
			relativePoints = form;
			return relativePoints;
		}

		public  List<Vector2> CreateRelativePoint_star()
		{
			// Asks the base helper for twice numberOfRay points, starting from initialRotation.
			relativePoints = GetPointForRegularPolygoneR1In00 (2 * numberOfRay, initialRotation);

			for (int i = 0; i < relativePoints.Count; i++) {
				// Scales only even indices by relativeInnerRadius. With numberOfRay 4 there are 8
				// points; with a radius of 0.5, points 0, 2, 4 and 6 move halfway to the origin,
				// and points 1, 3, 5 and 7 are kept as returned.
				if (i % 2 == 0) {
					relativePoints [i] = new Vector2 (relativePoints [i].x * relativeInnerRadius, relativePoints [i].y * relativeInnerRadius);
				}
			}

			return relativePoints;
		}
	}
}
