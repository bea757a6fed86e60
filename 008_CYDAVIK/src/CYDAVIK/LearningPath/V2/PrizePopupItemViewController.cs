/*
 * Drives one prize slot in the prize popup. Init stores the prize and requests its image through
 * the icon manager, and the callback puts the image on the view. When the slot's toggle turns on,
 * the controller dispatches a selection-changed command carrying the prize and its current image.
 */
using CYDAVIK.IOC.V1.UI;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using CYDAVIK.LearningPath.V2.Data;
using CYDAVIK.LearningPath.V2.Utils;
using CYDAVIK.WebServices.V1;
using UnityEngine;

namespace CYDAVIK.LearningPath.V2
{
    public class PrizePopupItemViewController : LearningPathViewControllerBase<IPrizePopupItemView>,
                                                IPrizePopupItemViewController
    {
        [Inject]
        private IApiProxy _apiProxy;

        [Inject]
        private IIconManager _iconManager;

        [Inject]
        private ICommandDispatcher _commandDispatcher;

        private ILessonPrizeInfo _prize;

        public void Init(ILessonPrizeInfo prize)
        {
            // A null prize returns early and leaves any earlier prize and image in place.
            if(prize == null)
            {
                return;
            }

            _prize = prize;
            // The image arrives asynchronously via ImageLoadedCallback, so View.Image stays
            // unchanged until the icon manager answers.
            _iconManager.GetIcon(new WebTextureRequest(_prize.Image, ImageLoadedCallback));
        }

        public void Reset()
        {
            _prize = null;
            View.Image = null;
        }

        public override void OnViewSetup(IView view)
        {
            base.OnViewSetup(view);
            View.ToggleValueChangedCallback = ItemToggleValueChangedCallback;
        }

        public override void OnViewDestroy()
        {
            base.OnViewDestroy();
        }

        private void ItemToggleValueChangedCallback(bool value)
        {
            // A toggle group also reports the slot being switched off; only the newly selected
            // slot dispatches.
            if(!value)
            {
                return;
            }

            // The image shown now is sent along, so selecting before the load finishes sends
            // whatever the view holds at that moment.
            var image = View.Image;
            _commandDispatcher.Dispatch(new PrizesPopupSelectedPrizeChangedCommand(_prize, image));
        }

        private void TextureLoadedCallback(bool success, Texture2DReadable tex, LoadWebAssetRequest<Texture2DReadable> request)
        {
            View.Image = tex.texture;
        }

        private void ImageLoadedCallback( string key, Texture2D tex )
        {
            View.Image = tex;
        }
    }
}
