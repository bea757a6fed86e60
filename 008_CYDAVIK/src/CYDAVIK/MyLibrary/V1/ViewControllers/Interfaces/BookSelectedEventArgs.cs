using System.Collections.Generic;

namespace CYDAVIK.MyLibrary.V1.ViewControllers.Interfaces
{
	/// <summary>
	/// Event args for bookselected event providing data required to navigation
	/// </summary>
	public class BookSelectedEventArgs
	{
		/// <summary>
		/// locator url for next page to navigate to
		/// </summary>
		public string Url;
		
		/// <summary>
		/// Parameters for navigation to next page
		/// </summary>
		public Dictionary<string, string> NavigationArgs;

		/// <summary>
		/// Initializes a new instance of the <see cref="BookSelectedEventArgs"/> class.
		/// </summary>
		/// <param name="url">URL.</param>
		/// <param name="navigationArgs">Navigation arguments.</param>
		public BookSelectedEventArgs(string url, Dictionary<string, string> navigationArgs)
		{
			Url = url;
			NavigationArgs = navigationArgs;
		}
	}

}
