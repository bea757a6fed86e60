/*
 * Plays the holiday card video. It keeps the card data it is given and finds the child video
 * player in Awake. StartPlay joins the CDN content root and the card's video path into one URL and
 * passes it to that player, so SetHolidayCardData must come first.
 */
using CYDAVIK.Pages.V1;
using CYDAVIK.Video.V1;
using CYDAVIK.WebServices.V1;
using CYDAVIK.HolidayCard.V1.Payloads;
using UnityEngine;

namespace CYDAVIK.HolidayCard.V1
{
    public class HolidayCardPlayer : BasePageWithParameters
    {
        private BaseVideoPlayer baseVideoPlayer;
        private IHolidayCardData _holidayCardData;

        protected override void Awake()
        {
            base.Awake();
            baseVideoPlayer = GetComponentInChildren<BaseVideoPlayer>();
        }

        public void SetHolidayCardData(IHolidayCardData holidayCardData)
        {
            _holidayCardData = holidayCardData;
        }

        internal void StartPlay()
        {
            Debug.Log("Attempt to play video: " + _holidayCardData.VideoPath);
            // The root and path are joined with no separator, so one of them must supply the
            // slash.
            string videoUrlPath = string.Format("{0}{1}", WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnContentRootUrl),_holidayCardData.VideoPath);
            baseVideoPlayer.StartPlay(videoUrlPath);
        }
    }
}
