/*
 * Event data and handler delegate for aspect ratio changes; the args carry the current ratio as a
 * Vector2, set only by the constructor.
 */
using System;
using UnityEngine;

namespace CYDAVIK.UIServices.V1.Events
{
    public class AspectRatioChangedEventArgs : EventArgs
	{
		public Vector2 CurrentAspectRatio { get; private set; }

		public AspectRatioChangedEventArgs(Vector2 currentAspectRatio)
		{
			CurrentAspectRatio = currentAspectRatio;
		}
	}

	public delegate void AspectRatioChangedHandler(object sender, AspectRatioChangedEventArgs e);
}
