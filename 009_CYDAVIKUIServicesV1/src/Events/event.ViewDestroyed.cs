/*
 * Event data and delegate for a destroyed view, carrying its id in a public writable field.
 */
using System;

namespace CYDAVIK.UIServices.V1.Events
{
    public class ViewDestroyedEventArgs : EventArgs
	{
		public string Id;

		public ViewDestroyedEventArgs(string id)
		{
			Id = id;
		}
	}
	
	public delegate void ViewDestroyedHandler(object sender, ViewDestroyedEventArgs e);
}
