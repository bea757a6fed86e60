/*
 * Extends the cart model with avatar state: layer maker and layer data, the avatar info payload,
 * the Image list for the avatar, and default skus by key.
 */
using System.Collections.Generic;
using CYDAVIK.Avatar.V1;
using CYDAVIK.Store.Interface;
using Store.Payloads.Interface;
using UnityEngine.UI;

namespace CYDAVIK.Shopping.V1.Interface
{
    public interface IClothingCartModel : ICartModel
    {
        AvatarLayerMaker avatarLayerMaker { get; set; }
        IAvatarInfoPayload avatarPayload { get; set; }
        AvatarLayerData avatarLayerData { get; set; }
        List<Image> avatarImages { get; set; }
        /// <summary>
        /// Its string-to-long shape matches GetAvatarDefaultSku in the cart and categories
        /// controllers.
        /// </summary>
        Dictionary<string, long> avatarDefaultSkus { get; set; }
    }
}
