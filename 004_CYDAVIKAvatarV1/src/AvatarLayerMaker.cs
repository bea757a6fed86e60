/*
 * Builds layered avatar data from a payload of items without downloading or flattening anything.
 * Each item payload becomes an AvatarItem and is filed under the layer parsed from its type
 * string. Hair and skin items are also passed on as defaults. Prepare is called once, after every
 * item is in place.
 */
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Avatar.V1.Interface;

namespace CYDAVIK.Avatar.V1 {
    public class AvatarLayerMaker {
        private IAvatarWebService _webService;
        
        public AvatarLayerMaker(IAvatarWebService webService) {
            _webService = webService;
        }
        
        /// <summary>
        /// Returns null for a null payload or an empty item list; otherwise returns the filled
        /// layer data.
        /// </summary>
        public AvatarLayerData GetAvatar(IAvatarItemsPayload payload) {
            if (payload == null) return null;
            List<IAvatarItemPayload> itemPayload = payload.GetAvatarPayload();
            if (itemPayload.Count == 0) return null;
            
            var avatarLayerData = PayloadToAvatarLayerData(itemPayload);
            avatarLayerData.Prepare();
            return avatarLayerData;

        }
        
        private AvatarLayerData PayloadToAvatarLayerData(List<IAvatarItemPayload> payloads) {
            var avatarLayerData = new AvatarLayerData(_webService);
            for (var i = 0; i < payloads.Count; i++) {
                var payload = payloads[i];
                var type = payload.GetItemType();
                var item = new AvatarItem(payload);
                var layer = LayerForType(type);
                avatarLayerData.AddItemData(layer, item);
                // Hair and skin items are both stored as normal layer items and also handed over
                // as defaults.
                if (layer == AvatarLayers.HAIR) {
                    avatarLayerData.SetDefaultHair(item);
                }
                if (layer == AvatarLayers.SKIN) {
                    avatarLayerData.SetDefaultSkin(item);
                }
            }

            return avatarLayerData;
        }

        /// <summary>
        /// The parse ignores case, so "hair" and "HAIR" give the same layer. A type string that
        /// matches no layer throws ArgumentException, which stops the whole build.
        /// </summary>
        public AvatarLayers LayerForType(string itemType) {
            return (AvatarLayers) System.Enum.Parse(typeof(AvatarLayers), itemType, true);
        }
    }
}
