using System.Collections.Generic;
using UnityEngine;
using System;
using CYDAVIK.Avatar.V1.Interface;

namespace CYDAVIK.Avatar.V1 {
    /// <summary>
    /// Handles the creation of a new AvatarData object on each new "GetAvatar" call.
    /// </summary>
    public class AvatarMaker {
        private IAvatarWebService _webService;
        private Action<AvatarData> SuccessCallback;
        private Action FailureCallback;

        /// <summary>
        /// Only the layers that will be downloaded and drawn, keyed by layer, after clashing
        /// garments are dropped.
        /// </summary>
        private Dictionary<AvatarLayers, AvatarItem> items;
        /// <summary>
        /// Back-to-front draw order. Download and Flatten both index it with downloadIndex, so it
        /// must stay in step with items.
        /// </summary>
        private List<AvatarLayers> itemOrder;

        private AvatarData avatarData;

        /// <summary>
        /// Position in itemOrder of the download in flight. Flatten reads it to find the offset of
        /// the layer it is drawing.
        /// </summary>
        private int downloadIndex;

        public AvatarMaker(IAvatarWebService webService) {
            _webService = webService;
        }
        /// <summary>
        /// Processes the AvatarItemPayload to create a single 2D assembled avatar
        /// </summary>
        /// <param name="payload">IAvatarItemsPayload</param>
        /// <param name="onSuccess">This handler will be called on successfully assembling the 2D avatar</param>
        /// <param name="onFail">This handler will be called upon failure of the process</param>
        public void GetAvatar(IAvatarItemsPayload payload, Action<AvatarData> onSuccess, Action onFail = null) {
            // The callbacks and the state are fields, so one instance handles one avatar at a
            // time. A second call before the first finishes overwrites them.
            FailureCallback = onFail;
            SuccessCallback = onSuccess;

            if (payload == null) {
                if (FailureCallback != null) FailureCallback();
                return;
            }

            var itemPayload = payload.GetAvatarPayload();
            if (itemPayload == null || itemPayload.Count == 0) {
                if (FailureCallback != null) FailureCallback();
                return;
            }

            //build the pieces
            BuildItems(itemPayload);

            // Reset before the first Download, because Download and Flatten both read itemOrder at
            // this index.
            downloadIndex = 0;

            // A fresh 1x1 canvas for this run. DownloadDone clears it after handing it to the
            // success callback.
            avatarData = new AvatarData();

            // Starts a chain of downloads, one at a time. Each DownloadReceived starts the next,
            // so the layers arrive in itemOrder order. If itemOrder is empty, itemOrder[0] throws
            // here.
            Download();
        }

        /// <summary>
        /// Use the Web Service to download the next item
        /// </summary>
        private void Download() {
            var type = itemOrder[downloadIndex];
            var path = items[type].itemImagePath;
            _webService.GetTexture(path, DownloadReceived);
        }

        /// <summary>
        /// Handles the download object when downloaded
        /// </summary>
        /// <param name="isSuccess">if the object was downloaded successfully</param>
        /// <param name="assetLoaded">the downloaded Texture2D</param>
        /// <param name="url">the url path of the object requested to download</param>
        public void DownloadReceived(bool isSuccess, Texture2D assetLoaded, string url) {
            // Called once per request. Success or failure both go on to the next layer, so one
            // missing image does not stop the avatar.
            if (isSuccess) {
                //Warning: using the path loaded is causing issues where a lot of unwanted files get loaded
                //using the URL instead
                Uri uri = new Uri(url);
                // The texture is named by the URL path only, with no host and no query. For
                // example, a URL ending "/a/b.png?x=1" gives "/a/b.png".
                assetLoaded.name = uri.AbsolutePath;
                DownloadSuccess(assetLoaded);

            } else {
                DownloadFail();
                Debug.LogError(" could not download image from " + url);
            }
        }

        /// <summary>
        /// All downloads done, create the texture and call success
        /// </summary>
        private void DownloadDone() {
            // Builds the final texture from the pixels merged so far, at the merged width and
            // height.
            avatarData.CreateTexture();
            SuccessCallback(avatarData);
            // Drops the reference so a finished avatar is not reused. Only a new GetAvatar call
            // creates the next one.
            avatarData = null;
        }
        /// <summary>
        /// Download the next item to process
        /// </summary>
        private void DownloadNext() {
            downloadIndex++;
            // Ends after the last layer. Failed downloads still count, so the callback always
            // fires once every layer has been tried.
            if (downloadIndex < itemOrder.Count) {
                Download();
            } else {
                DownloadDone();
            }
        }
        /// <summary>
        /// Handles download fail case
        /// </summary>
        private void DownloadFail() {
            // A failed layer is skipped. It adds no pixels and leaves the canvas size and offset
            // unchanged.
            DownloadNext();
        }
        /// <summary>
        /// Handles download success
        /// </summary>
        /// <param name="texture"></param>
        private void DownloadSuccess(Texture2D texture) {
            // Flatten must run before DownloadNext, because it reads itemOrder at the current
            // downloadIndex.
            Flatten(texture);
            DownloadNext();
        }
        /// <summary>
        /// Convert the payload into usable objects
        /// </summary>
        /// <param name="payloads"></param>
        private Dictionary<AvatarLayers, AvatarItem> PayloadToAvatarItems(List<IAvatarItemPayload> payloads) {
            Dictionary<AvatarLayers, AvatarItem> avatarItems = new Dictionary<AvatarLayers, AvatarItem>();
            for (var i = 0; i < payloads.Count; i++) {
                var payload = payloads[i];
                string type = payload.GetItemType();
                AvatarItem item = new AvatarItem(payload);
                AvatarLayers layer = AvatarLayersUtil.LayerForType(type);

                // When a layer appears more than once, the first payload entry wins and later ones
                // are ignored. An unknown type string makes LayerForType throw.
                if (!avatarItems.ContainsKey(layer)) avatarItems.Add(layer, item);
            }

            return avatarItems;
        }

        /// <summary>
        /// Build the layers in the correct order. This is a 2D based drawing from back to front
        /// </summary>
        /// <param name="payloadItems"></param>
        private void BuildItems(List<IAvatarItemPayload> payloadItems) {
            var avatarItems = PayloadToAvatarItems(payloadItems);

            // The defaults are added before the clash rules below, so a default pants or shirt can
            // still be removed by a dress, costume or gown.
            CheckAvatarForPants(avatarItems);
            CheckAvatarForTop(avatarItems);

            //hair is created using the 2D size limitation so it is always behind the eyes, nose, mouth ONLY.
            //except hair that has bang will flip those items
            items = new Dictionary<AvatarLayers, AvatarItem>();
            itemOrder = new List<AvatarLayers>();
            // The order of these blocks is the draw order: each layer added later is painted over
            // the earlier ones.
            if (avatarItems.ContainsKey(AvatarLayers.SKIN)) {
                items.Add(AvatarLayers.SKIN, avatarItems[AvatarLayers.SKIN]);
                itemOrder.Add(AvatarLayers.SKIN);
            } else {
                Debug.LogError("No Avatar Skin ");
            }

            if (avatarItems.ContainsKey(AvatarLayers.EYES)) {
                items.Add(AvatarLayers.EYES, avatarItems[AvatarLayers.EYES]);
                itemOrder.Add(AvatarLayers.EYES);
            } else {
                Debug.LogError("No Avatar Eyes ");
            }

            if (avatarItems.ContainsKey(AvatarLayers.MOUTH)) {
                items.Add(AvatarLayers.MOUTH, avatarItems[AvatarLayers.MOUTH]);
                itemOrder.Add(AvatarLayers.MOUTH);
            } else {
                Debug.LogError("No Avatar Mouth ");
            }

            if (avatarItems.ContainsKey(AvatarLayers.NOSE)) {
                items.Add(AvatarLayers.NOSE, avatarItems[AvatarLayers.NOSE]);
                itemOrder.Add(AvatarLayers.NOSE);
            } else {
            }

            if (avatarItems.ContainsKey(AvatarLayers.HAIR)) {
                items.Add(AvatarLayers.HAIR, avatarItems[AvatarLayers.HAIR]);
                itemOrder.Add(AvatarLayers.HAIR);
            } else {
                Debug.LogError("No Avatar Hair ");
            }

            if (avatarItems.ContainsKey(AvatarLayers.GLASSES)) {
                items.Add(AvatarLayers.GLASSES, avatarItems[AvatarLayers.GLASSES]);
                itemOrder.Add(AvatarLayers.GLASSES);
            }

            if (avatarItems.ContainsKey(AvatarLayers.LEGGINGS)) {
                items.Add(AvatarLayers.LEGGINGS, avatarItems[AvatarLayers.LEGGINGS]);
                itemOrder.Add(AvatarLayers.LEGGINGS);
            }

            if (avatarItems.ContainsKey(AvatarLayers.SOCKS)) {
                items.Add(AvatarLayers.SOCKS, avatarItems[AvatarLayers.SOCKS]);
                itemOrder.Add(AvatarLayers.SOCKS);
            }

            if (avatarItems.ContainsKey(AvatarLayers.SHOES)) {
                items.Add(AvatarLayers.SHOES, avatarItems[AvatarLayers.SHOES]);
                itemOrder.Add(AvatarLayers.SHOES);
            }

            if (avatarItems.ContainsKey(AvatarLayers.PANTS)) {
                items.Add(AvatarLayers.PANTS, avatarItems[AvatarLayers.PANTS]);
                itemOrder.Add(AvatarLayers.PANTS);
                //pants do not play nice with some items that mess up with the rendering order
                items.Remove(AvatarLayers.DRESS);
                itemOrder.Remove(AvatarLayers.DRESS);
                items.Remove(AvatarLayers.COSTUME);
                itemOrder.Remove(AvatarLayers.COSTUME);
            } else {
            }

            if (avatarItems.ContainsKey(AvatarLayers.SHIRT)) {
                items.Add(AvatarLayers.SHIRT, avatarItems[AvatarLayers.SHIRT]);
                itemOrder.Add(AvatarLayers.SHIRT);
                //pants do not play nice with some items that mess up with the rendering order
                items.Remove(AvatarLayers.DRESS);
                itemOrder.Remove(AvatarLayers.DRESS);
                items.Remove(AvatarLayers.COSTUME);
                itemOrder.Remove(AvatarLayers.COSTUME);
            } else {
            }

            // A dress is added after pants and shirt, so it always wins over them, including the
            // default ones.
            if (avatarItems.ContainsKey(AvatarLayers.DRESS)) {
                items.Add(AvatarLayers.DRESS, avatarItems[AvatarLayers.DRESS]);
                itemOrder.Add(AvatarLayers.DRESS);
                //pants, shirt do not play nice with some items that mess up with the rendering order
                items.Remove(AvatarLayers.SHIRT);
                itemOrder.Remove(AvatarLayers.SHIRT);
                items.Remove(AvatarLayers.PANTS);
                itemOrder.Remove(AvatarLayers.PANTS);
                items.Remove(AvatarLayers.COSTUME);
                itemOrder.Remove(AvatarLayers.COSTUME);
            }

            if (avatarItems.ContainsKey(AvatarLayers.JACKET)) {
                items.Add(AvatarLayers.JACKET, avatarItems[AvatarLayers.JACKET]);
                itemOrder.Add(AvatarLayers.JACKET);

                items.Remove(AvatarLayers.SWEATER);
                itemOrder.Remove(AvatarLayers.SWEATER);
                items.Remove(AvatarLayers.COSTUME);
                itemOrder.Remove(AvatarLayers.COSTUME);
            }

            // If both a jacket and a sweater are present, the sweater is kept, because its block
            // runs later and removes the jacket.
            if (avatarItems.ContainsKey(AvatarLayers.SWEATER)) {
                items.Add(AvatarLayers.SWEATER, avatarItems[AvatarLayers.SWEATER]);
                itemOrder.Add(AvatarLayers.SWEATER);

                items.Remove(AvatarLayers.JACKET);
                itemOrder.Remove(AvatarLayers.JACKET);
                items.Remove(AvatarLayers.COSTUME);
                itemOrder.Remove(AvatarLayers.COSTUME);
            }

            // A costume replaces most clothing already added. Layers added after this block, such
            // as a gown or a pet, are not affected by it.
            if (avatarItems.ContainsKey(AvatarLayers.COSTUME)) {
                var item = avatarItems[AvatarLayers.COSTUME];
                items.Add(AvatarLayers.COSTUME, item);
                itemOrder.Add(AvatarLayers.COSTUME);

                items.Remove(AvatarLayers.DRESS);
                itemOrder.Remove(AvatarLayers.DRESS);
                items.Remove(AvatarLayers.SHIRT);
                itemOrder.Remove(AvatarLayers.SHIRT);
                items.Remove(AvatarLayers.PANTS);
                itemOrder.Remove(AvatarLayers.PANTS);
                items.Remove(AvatarLayers.JACKET);
                itemOrder.Remove(AvatarLayers.JACKET);
                items.Remove(AvatarLayers.SWEATER);
                itemOrder.Remove(AvatarLayers.SWEATER);
                items.Remove(AvatarLayers.GLASSES);
                itemOrder.Remove(AvatarLayers.GLASSES);
                items.Remove(AvatarLayers.LEGGINGS);
                itemOrder.Remove(AvatarLayers.LEGGINGS);
                items.Remove(AvatarLayers.SOCKS);
                itemOrder.Remove(AvatarLayers.SOCKS);
                items.Remove(AvatarLayers.SHOES);
                itemOrder.Remove(AvatarLayers.SHOES);

                // Hair is dropped only when the costume itself has hasSpecialHair set.
                if (item.hasSpecialHair) {
                    items.Remove(AvatarLayers.HAIR);
                    itemOrder.Remove(AvatarLayers.HAIR);
                }
            }

            // A gown runs after the costume block and also removes it, so a gown wins over a
            // costume.
            if (avatarItems.ContainsKey(AvatarLayers.GOWN)) {
                items.Add(AvatarLayers.GOWN, avatarItems[AvatarLayers.GOWN]);
                itemOrder.Add(AvatarLayers.GOWN);

                items.Remove(AvatarLayers.DRESS);
                itemOrder.Remove(AvatarLayers.DRESS);
                items.Remove(AvatarLayers.SHIRT);
                itemOrder.Remove(AvatarLayers.SHIRT);
                items.Remove(AvatarLayers.PANTS);
                itemOrder.Remove(AvatarLayers.PANTS);
                items.Remove(AvatarLayers.JACKET);
                itemOrder.Remove(AvatarLayers.JACKET);
                items.Remove(AvatarLayers.SWEATER);
                itemOrder.Remove(AvatarLayers.SWEATER);
                items.Remove(AvatarLayers.GLASSES);
                itemOrder.Remove(AvatarLayers.GLASSES);
                items.Remove(AvatarLayers.LEGGINGS);
                itemOrder.Remove(AvatarLayers.LEGGINGS);
                items.Remove(AvatarLayers.COSTUME);
                itemOrder.Remove(AvatarLayers.COSTUME);
            }

            // The pet is always last, so it is drawn on top of everything else.
            if (avatarItems.ContainsKey(AvatarLayers.PET)) {
                items.Add(AvatarLayers.PET, avatarItems[AvatarLayers.PET]);
                itemOrder.Add(AvatarLayers.PET);
            }
        }
        /// <summary>
        /// Add in Default Pants if needed.
        /// </summary>
        /// <param name="payload"></param>
        private void CheckAvatarForPants(Dictionary<AvatarLayers, AvatarItem> payload) {
            bool addDefaultPants = false;
            // The flag is true when legwear is already present, so the default is added only when
            // none of these five layers exist.
            if (payload.ContainsKey(AvatarLayers.PANTS) ||
                payload.ContainsKey(AvatarLayers.LEGGINGS) ||
                payload.ContainsKey(AvatarLayers.DRESS) ||
                payload.ContainsKey(AvatarLayers.GOWN) ||
                payload.ContainsKey(AvatarLayers.COSTUME)) {
                addDefaultPants = true;
            }

            if (!addDefaultPants) {
                Debug.LogError("No Avatar Pants. Using Default ");
                AvatarItem pantsItem = new AvatarItem();
                pantsItem.itemImagePath = AvatarDefaults.PANTS_IMAGE_PATH;
                pantsItem.offset = AvatarDefaults.PANTS_OFFSET;
                pantsItem.pivot = AvatarDefaults.PANTS_PIVOT;
                // Adds to the caller's dictionary in place; the indexer cannot throw here because
                // PANTS is known to be absent.
                payload[AvatarLayers.PANTS] = pantsItem;
            }
        }
        /// <summary>
        /// Add in Default Shirt if needed.
        /// </summary>
        /// <param name="payload"></param>
        private void CheckAvatarForTop(Dictionary<AvatarLayers, AvatarItem> payload) {
            bool addDefaultShirt = false;

            // A jacket alone does not count as a top, so a jacket with no shirt still gets the
            // default shirt under it.
            if (payload.ContainsKey(AvatarLayers.SHIRT) ||
                payload.ContainsKey(AvatarLayers.DRESS) ||
                payload.ContainsKey(AvatarLayers.SWEATER) ||
                payload.ContainsKey(AvatarLayers.GOWN) ||
                payload.ContainsKey(AvatarLayers.COSTUME)
            ) {
                addDefaultShirt = true;
            }

            if (!addDefaultShirt) {
                Debug.LogError("No Avatar Shirt. Using Default ");
                AvatarItem shirtItem = new AvatarItem();
                shirtItem.itemImagePath = AvatarDefaults.SHIRT_IMAGE_PATH;
                shirtItem.offset = AvatarDefaults.SHIRT_OFFSET;
                shirtItem.pivot = AvatarDefaults.SHIRT_PIVOT;
                payload[AvatarLayers.SHIRT] = shirtItem;
            }
        }

        /// <summary>
        /// Take 2 Color32 and blend them, where the top color's alpha is considered as a keyhole for the lower layer to show through.
        /// Equation based on wikipedia and various other sources. 
        ///
        /// final alpha= front alpha + back alpha * (1 - front alpha);
        /// </summary>
        /// <param name="frontColor">foreground color</param>
        /// <param name="backColor">background color</param>
        /// <returns>the blended final color</returns>
        private Color32 BlendColor(Color32 frontColor, Color32 backColor) {
            // Fully clear pixels are returned unchanged, which also skips the float math for the
            // common case.
            if (frontColor.a == 0) {
                return backColor;
            } else if (backColor.a == 0) {
                return frontColor;
            } else {
                Color32 finalColor = Color.clear;

                //Blend using premultiplied table.
                float newAlpha = frontColor.a / 255f;
                var newR = frontColor.r * newAlpha;
                var newG = frontColor.g * newAlpha;
                var newB = frontColor.b * newAlpha;
                float baseAlpha = backColor.a / 255f;
                var baseR = backColor.r * baseAlpha;
                var baseG = backColor.g * baseAlpha;
                var baseB = backColor.b * baseAlpha;
                float oneMinusNewAlpha = 1 - newAlpha;

                // Casting to a byte truncates the value rather than rounding it. For example,
                // front (255,0,0,128) over back (0,0,255,255) gives r=128, b=127, a=255. The
                // result stays premultiplied and is not divided back by the alpha.
                finalColor.r = (Byte) (newR + baseR * oneMinusNewAlpha);
                finalColor.g = (Byte) (newG + baseG * oneMinusNewAlpha);
                finalColor.b = (Byte) (newB + baseB * oneMinusNewAlpha);
                // The final alpha is front alpha plus back alpha times (1 - front alpha). For
                // example, 128 over 128 gives 128 + 128*0.498, about 191.
                finalColor.a = (Byte) (frontColor.a + backColor.a * oneMinusNewAlpha);

                return finalColor;
            }
        }

        /// <summary>
        /// Flatten the top layer onto the base texture and save only the 2D array of results.
        /// </summary>
        /// <param name="newTexture">Top texture to add</param>
        private void Flatten(Texture2D newTexture) {
            //take the texture pixels
            Color32[] newPixels = newTexture.GetPixels32();
            int newWidth = newTexture.width;
            int newHeight = newTexture.height;

            // The source texture is destroyed as soon as its pixels are copied. Callers must not
            // use the texture after DownloadSuccess.
            UnityEngine.Object.DestroyImmediate(newTexture);

            Color32[] oldPixels = avatarData.pixels;
            int oldWidth = avatarData.width;
            int oldHeight = avatarData.height;

            bool change = false;
            int sizeWidth = avatarData.width;
            int sizeHeight = avatarData.height;

            // The canvas only grows, up to the largest width and height seen. The offsets are not
            // added to this size.
            if (newWidth > sizeWidth) {
                sizeWidth = newWidth;
                change = true;
            }

            if (newHeight > sizeHeight) {
                sizeHeight = newHeight;
                change = true;
            }

            //reassign size in case it changed
            if (change) {
                avatarData.width = sizeWidth;
                avatarData.height = sizeHeight;
            }

            //zero having negative x or y offset
            Color32[] setPixels = new Color32[sizeWidth * sizeHeight];
            int oldXOffset = (int) avatarData.offset.x;
            // The offsets are measured from the bottom, while the rows are counted from the top of
            // the canvas height. That is why the value is subtracted from sizeHeight.
            int oldYOffset = sizeHeight - (int) avatarData.offset.y;

            AvatarLayers avatarLayer = itemOrder[downloadIndex];

            //source information
            int sourceXOffset = (int) items[avatarLayer].offset.x;
            int sourceYOffset = sizeHeight - (int) items[avatarLayer].offset.y;

            // The new origin is the lesser of the canvas offset and the layer offset, in each
            // axis, so negative offsets shift everything.
            int blankXOffset = (int) avatarData.offset.x;
            if (items[avatarLayer].offset.x < blankXOffset) {
                blankXOffset = (int) items[avatarLayer].offset.x;
            }

            int blankYOffset = (int) avatarData.offset.y;
            if (items[avatarLayer].offset.y < blankYOffset) {
                blankYOffset = (int) items[avatarLayer].offset.y;
            }

            //reprocess zero
            avatarData.offset.x = blankXOffset;
            avatarData.offset.y = blankYOffset;

            Color32 tempPixel = Color.clear;
            for (int yPixeltarget = 0; yPixeltarget < sizeHeight; yPixeltarget++) {
                //source area
                int targetLine = yPixeltarget * sizeWidth;
                // The row in the new texture that maps to this canvas row. It is outside
                // 0..newHeight-1 where the layer does not cover the row.
                int topLine = yPixeltarget - (sourceYOffset - newHeight) - blankYOffset;

                for (int xPixeltarget = 0; xPixeltarget < sizeWidth; xPixeltarget++) {
                    int targetPixel = xPixeltarget + targetLine;

                    int oldXTemp = xPixeltarget - oldXOffset + blankXOffset;
                    int oldYTemp = yPixeltarget - (oldYOffset - oldHeight) - blankYOffset;
                    int oldIndex = oldXTemp + oldYTemp * oldWidth;

                    int newXTemp = xPixeltarget - sourceXOffset + blankXOffset;
                    int newIndex = newXTemp + topLine * newWidth;

                    //fill the source coordinates still shared by the target
                    if ((oldXTemp >= 0 && oldXTemp < oldWidth) && (oldYTemp >= 0 && oldYTemp < oldHeight)) {
                        setPixels[targetPixel] = oldPixels[oldIndex];
                    } else {
                        //fill that space with a clear pixel
                        setPixels[targetPixel] = tempPixel;
                    }

                    //if the top layer is shared by source, fill the setPixels using it
                    if ((newXTemp >= 0 && newXTemp < newWidth) && (topLine >= 0 && topLine < newHeight)) {
                        setPixels[targetPixel] = BlendColor(newPixels[newIndex], setPixels[targetPixel]);
                    }
                }
            }

            //apply data
            avatarData.pixels = setPixels;

            //free up memory
            setPixels = null;
            newPixels = null;
            oldPixels = null;

            // Forces a collection after every layer to free the large pixel arrays. This costs a
            // pause for each download.
            GC.Collect();
        }
    }
}
