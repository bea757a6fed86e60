/*
 * Shape tool whose relative points are the corners of a regular polygon, built from numberOfAngles
 * and the initial rotation.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// A regular polygon with numberOfAngles corners.
	/// </summary>
	public class NgoneTool : FreePoligoneShapeTool
	{
		public NgoneTool()
		{
		}

		public NgoneTool(int id, int size, float initialRotation, bool keepAspectRatio, bool fromCenter, int numberOfAngles, float hardness = 1f)
			: base(id, size, initialRotation, keepAspectRatio, fromCenter, hardness)
		{
			this.numberOfAngles = numberOfAngles;
		}

		public int numberOfAngles { get; set; }

		public override List<Vector2> CreateRelativePoint()
		{
			// Fewer than three corners are raised to three, so numberOfAngles 2 draws a triangle;
			// the points are stored in relativePoints and returned.
			relativePoints = GetPointForRegularPolygoneR1In00(Mathf.Max(3, numberOfAngles), initialRotation);
			return relativePoints;
		}
	}
}
