using CYDAVIK.Analytics.V1;
using CYDAVIK.MyLibrary.V1.Services.Interfaces;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.MyLibrary.V1.Services
{
    public class MyLibraryAnalyticsService: IMyLibraryAnalyticsService
    {
        protected const string LINK_CLICK = "linkClick";
        protected const string LINK_NAME = "linkName";
        protected const string CATEGORY_KEY = "category";
        protected const string DISPATCHER_KEY = "dispatcher";
        
        /// <summary>
        /// Parameter dictionaries are built once and reused, so every send passes the same
        /// instance.
        /// </summary>
        private Dictionary<string,string> _categorySelectorClickParams;
        private Dictionary<string,string> _categorySelectedParams;

        private MyLibraryAnalyticsService()
        {
            _categorySelectorClickParams = new Dictionary<string, string>()
            {
                {LINK_NAME, "library:categories"}
            };
            // Both keys exist from construction, so SendCategorySelected only overwrites values
            // and never adds keys.
            _categorySelectedParams = new Dictionary<string, string>()
            {
                {CATEGORY_KEY, string.Empty},
                {DISPATCHER_KEY, string.Empty}
            };
        }

        /// <summary>
        /// Send a click event
        /// </summary>
        /// <param name="kvp">Key-value object that will be passed to Analytics Receiever</param>
        /// <param name="forceSend">Force send, overriding any analytics send ignore specified</param>
        public void SendEventClick(Dictionary<string, string> kvp, bool forceSend = false)
        {
            // Click events are custom events sent to the "linkClick" url.
            SendCustom(kvp, LINK_CLICK, forceSend);
        }

        /// <summary>
        /// Send a custom event
        /// </summary>
        /// <param name="kvp">Key-value object that will be passed to Analytics Receiever</param>
        /// <param name="url">Url of the event</param>
        /// <param name="forceSend">Force send, overriding any analytics send ignore specified</param>
        public void SendCustom(Dictionary<string,string> kvp, string url, bool forceSend = false)
        {
            CustomAnalyticsEvent ev = new CustomAnalyticsEvent(url, kvp, null, null, forceSend);
            AnalyticsReceiver.instance.LogEvent(ev);
        }

        /// <summary>
        /// Send view event
        /// </summary>
        /// <param name="url">Url of the view</param>
        /// <param name="area">Site topModule</param>
        /// <param name="pageDetail">Site sub-Module</param>
        public void SendView(string url, string area, string pageDetail)
        {
            // The last argument is always true for view events sent from here.
            ViewAnalyticsEvent ev = new ViewAnalyticsEvent(url, area, pageDetail, true);
            AnalyticsReceiver.instance.LogEvent(ev);
        }

        public void SendCategorySelectorClick()
        {
            SendEventClick(_categorySelectorClickParams);
        }

        /// <summary>
        /// Send view event for selection of category.
        /// </summary>
        /// <param name="categoryKey">key string of selected category</param>
        /// <param name="dispatcherKey">Key of analytics dispatcher being requested</param>
        public void SendCategorySelected(string categoryKey, string dispatcherKey)
        {
            // Overwrites the shared dictionary in place, so a call overwrites what an earlier call
            // passed in.
            _categorySelectedParams[CATEGORY_KEY] = categoryKey;
            _categorySelectedParams[DISPATCHER_KEY] = dispatcherKey;
            // Sent without forceSend, so any configured analytics send ignore still applies.
            SendCustom(_categorySelectedParams, "@libraryCategorySelect");
        }
    }
}
