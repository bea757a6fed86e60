/*
 * Store category button that adds voice-over audio and analytics to the base click and hold
 * handlers: every click or hold plays the sound named by AudioId, and only a normal click also
 * sends the Analytics label. Both services are injected, and CleanUp clears them along with both
 * strings.
 */
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.Store;
using CYDAVIK.Store.Interface;
using CYDAVIK.Shopping.V1.Interface;

namespace CYDAVIK.Shopping.V1
{
    public class StoreCategory : Category, IStoreCategory
    {
        public StoreCategory() : 
            base()
        {
        }

        [Inject]
        protected CYDAVIK.Store.Interface.IStoreAnalyticsService _analyticsService;

        [Inject]
        protected CYDAVIK.Shopping.V1.Interface.IStoreAudioService _audioService;

        public string AudioId { get; set; }

        public string Analytics {get;set;}

        public override void ButtonNormalClick()
        {
            base.ButtonNormalClick();
            // Analytics is passed on even if it was never set.
            _analyticsService.SendClickCategory(Analytics);
            AudioPlayVO();
        }

        public override void ButtonNormalHold()
        {
            base.ButtonNormalHold();
            AudioPlayVO();
        }

        public override void ButtonSelectedClick()
        {
            base.ButtonSelectedClick();
            AudioPlayVO();
        }

        public override void ButtonSelectedHold()
        {
            base.ButtonSelectedHold();
            AudioPlayVO();
        }

        protected virtual void AudioPlayVO()
        {
            // Logs the id and the current time on every call, even when AudioId is null.
            UnityEngine.Debug.Log("AudioId = " + AudioId + " " + UnityEngine.Time.time);
            // A null AudioId skips playback.
            if (AudioId != null)
            {
                _audioService.PlaySoundById(AudioId);
            }
        }

        public override void CleanUp()
        {
            base.CleanUp();
            AudioId = null;
            Analytics = null;
            _analyticsService = null;
            _audioService = null;
        }
    }
}
