using System.Collections.Generic;
using CYDAVIK.Avatar.V1;
using CYDAVIK.Store;
using CYDAVIK.Shopping.V1.Interface;
using CYDAVIK.Store.Interface;
using Store.Payloads.Interface;
using UnityEngine.UI;

namespace CYDAVIK.Shopping.V1
{
    public class ClothingCartModel : CartModel, IClothingCartModel
    {
        /// <summary>
        /// Both collections start empty so callers can add images and default SKUs without null
        /// checks; CleanUp later sets avatarImages to null, so the model is not meant to be reused
        /// after it.
        /// </summary>
        public ClothingCartModel() : base()
        {
            avatarImages = new List<Image>();
            avatarDefaultSkus = new Dictionary<string, long>();
        }
        // this is the default model for the cart. 
        public AvatarLayerMaker avatarLayerMaker { get; set; }
        // When dealing with a live avatar the avatar might have different hair, clothes and glasses. 
        // This tracks the Store's information.
        public IAvatarInfoPayload avatarPayload { get; set; }
        // this is a in the !updateAvatar mode which means this is the raw data of how many items they are purchased
        public AvatarLayerData avatarLayerData { get; set; }
        // Right now this is a list of the images associated with the model. 
        // This allows the images to be color corrected if needed. 
        // With this list they are added to here and deconstructed in the dispose.
        public List<Image> avatarImages { get; set; }
        // This parses the avatar layer maker data when created to find all the default 
        // items for each purchasable In-Stock item.
        public Dictionary<string, long> avatarDefaultSkus { get; set; }
        public override void CleanUp()
        {
            base.CleanUp();
            // avatarLayerData must be set before CleanUp runs, since it is dereferenced here
            // without a null check.
            avatarLayerData.CleanUp();
            // The images themselves are not destroyed here; only the model's reference to the list
            // is dropped.
            avatarImages = null;
            avatarLayerMaker = null;
            avatarPayload = null;
        }
    }
}
