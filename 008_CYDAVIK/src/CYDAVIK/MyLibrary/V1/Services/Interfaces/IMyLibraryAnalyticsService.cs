/*
 * Analytics sink for the library screen. Click and custom events take key-value dictionaries, with
 * forceSend defaulting to false. View and category events take fixed string arguments.
 */
namespace CYDAVIK.MyLibrary.V1.Services.Interfaces
{
	using System.Collections.Generic;

	public interface IMyLibraryAnalyticsService
	{
		void SendEventClick(Dictionary<string, string> kvp, bool forceSend = false);
		void SendCustom(Dictionary<string, string> kvp, string url, bool forceSend = false);
		void SendView(string url, string area, string pageDetail);
		void SendCategorySelectorClick();
		void SendCategorySelected(string categoryKey, string dispatcherKey);
    }
}
