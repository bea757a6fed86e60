/*
 * Event data and handler delegate for screen size changes. The args carry the current aspect ratio
 * and a device diagonal in inches, both Vector2 values fixed at construction.
 */
using System;
using UnityEngine;

namespace CYDAVIK.UIServices.V1.Events
{
    public class ScreenSizeChangedEventArgs : EventArgs
	{
		public Vector2 CurrentAspectRatio { get; private set; }
		public Vector2 DeviceDiagonalInches { get; private set; }

		public ScreenSizeChangedEventArgs(Vector2 currentAspectRatio, Vector2 deviceDiagonalInches)
		{
			CurrentAspectRatio = currentAspectRatio;
			DeviceDiagonalInches = deviceDiagonalInches;
		}
	}

	public delegate void ScreenSizeChangedHandler(object sender, ScreenSizeChangedEventArgs e);
}
