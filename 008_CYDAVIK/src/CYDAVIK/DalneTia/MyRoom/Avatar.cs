/*
 * Builds one composite avatar image from a set of worn items. Load picks the layers from the
 * payload, filling in a default bottom and top and dropping items that another item overrides,
 * then downloads each layer's room image one at a time in itemOrder. Each finished download is
 * blended onto the shared AvatarData canvas by Flatten before the next request starts. After the
 * last layer the canvas becomes a texture handed to the success callback. downloadIndex,
 * avatarData and itemOrder are shared across the chain, so a second Load before the chain ends
 * resets them mid-run.
 */
using CYDAVIK.DalneTia.MyRoom.Payloads.V1;
using CYDAVIK.WebServices.V1;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.DalneTia.MyRoom
{
	public class Avatar
	{
		/// <summary>
		/// Keys for items and itemOrder; AvatarLayersToEnum matches these names without regard to
		/// case.
		/// </summary>
		public enum AvatarLayers
		{
			SKIN, EYES, MOUTH, NOSE, HAIR, GLASSES, LEGGINGS, SOCKS, SHOES, PANTS, SHIRT, DRESS, JACKET, SWEATER, COSTUME, GOWN, PET
		};

		#region private data

		/// <summary>
		/// Stored by Load and called by DownloadDone with the finished canvas once the last layer
		/// has been handled.
		/// </summary>
		private Action<AvatarData> SuccessCallback;
		/// <summary>
		/// Called only by Load, for a null payload or a null item set; a failed layer download
		/// never reaches it.
		/// </summary>
		private Action FailureCallback;

		/// <summary>
		/// Holds the paths of each chosen layer and is rebuilt by Items on every Load.
		/// </summary>
		private Dictionary<AvatarLayers, AvatarItem> items;
		/// <summary>
		/// Fixes download and blend order, so later entries are drawn over earlier ones.
		/// </summary>
		private List<AvatarLayers> itemOrder;
		private AvatarData avatarData;

		/// <summary>
		/// Index in itemOrder of the request in flight; only Load resets it and only DownloadNext
		/// advances it.
		/// </summary>
		private int downloadIndex;

		#endregion

		public Avatar()
		{
		}

		/// <summary>
		/// Parses without regard to case, so "skin" and "SKIN" both give SKIN; an unknown name
		/// makes Enum.Parse throw instead of returning a default.
		/// </summary>
		public static AvatarLayers AvatarLayersToEnum(string value)
		{
			return (AvatarLayers)Enum.Parse(typeof(AvatarLayers), value, true);
		}

		/// <summary>
		/// The payload's item set can be changed in place, since Items may assign default pants or
		/// a default shirt onto it.
		/// </summary>
		public void Load(GetInfoAvatar payload, Action<AvatarData> onSuccess, Action onFail = null)
		{
			FailureCallback = onFail;
			SuccessCallback = onSuccess;

			// A missing payload or item set ends here with only the failure callback, if one was
			// given; no download starts.
			if (payload == null)
			{
				if (FailureCallback != null)
				{
					FailureCallback();
				}
				return;
			}

			if (payload.m_avatarItems == null)
			{
				if (FailureCallback != null)
				{
					FailureCallback();
				}
				return;
			}

			Items(payload.m_avatarItems);

			// Reset before the chain so the first request uses itemOrder[0] and the canvas starts
			// as AvatarData's 1x1 array with zero width and height.
			downloadIndex = 0;
			avatarData = new AvatarData();
			Download();
		}

		private void Download()
		{
			// The chain needs Items to have put at least one layer into itemOrder.
			AvatarLayers u = itemOrder[downloadIndex];
			// The layer URL is the CDN content root followed directly by the item's room image
			// path, with no separator added between them.
			string s = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnContentRootUrl) + items[u].itemRoomImagePath;

			LoadWebAssetRequest<Texture2DReadable> readableAssetLoadRequest = new LoadWebAssetRequest<Texture2DReadable>();
			readableAssetLoadRequest.m_url = s;
			// DownloadReceived continues the chain, so each request starts only after the previous
			// one has answered.
			readableAssetLoadRequest.m_callback = DownloadReceived;
			WebServicesWrapper.instance.GetAsset(readableAssetLoadRequest);
		}

		public void DownloadReceived(bool isSuccess, Texture2DReadable assetLoaded, LoadWebAssetRequest<Texture2DReadable> assetLoadRequest)
		{
			if (isSuccess)
			{
				// The texture is named after the URL's path part, without scheme, host or query.
				Uri webAssetUrl = new Uri(assetLoadRequest.m_url);

				assetLoaded.texture.name = webAssetUrl.AbsolutePath;
				DownloadSuccess(assetLoaded.texture);
			}
			else
			{
				// A failed layer is skipped, not retried: the chain moves on and the avatar is
				// composed without it.
				DownloadFail();
				Debug.LogError(" could not download image from " + assetLoadRequest.m_url);
			}
		}

		/// <summary>
		/// Turns the canvas pixels into a texture and hands the AvatarData to the caller, then
		/// drops the reference so the next Load starts a fresh one.
		/// </summary>
		private void DownloadDone()
		{
			avatarData.CreateTexture();
			SuccessCallback(avatarData);
			avatarData = null;
		}

		/// <summary>
		/// With three layers, indices 0, 1 and 2 download, and the call after index 2 reaches 3 and
		/// finishes.
		/// </summary>
		private void DownloadNext()
		{
			downloadIndex++;
			if (downloadIndex < itemOrder.Count)
			{
				Download();
			}
			else
			{
				DownloadDone();
			}
		}

		private void DownloadFail()
		{
			DownloadNext();
		}

		private void DownloadSuccess(Texture2D texture)
		{
			Flatten(texture);
			DownloadNext();
		}

		/// <summary>
		/// Blends one downloaded layer over the canvas in avatarData. The canvas grows to the
		/// larger of its own size and the layer's and never shrinks. The old canvas and the new
		/// layer are each shifted by an offset built from the -31 scale and the remainder of the
		/// size minus 300 or 580. With every offset zero, each image is pinned to the canvas's left
		/// and top edges, because Unity pixel rows run bottom to top.
		/// </summary>
		private void Flatten(Texture2D newTexture)
		{
			int mPixyScale = -31;
			int mMinX = 300;
			int mMinY = 580;

			Color32[] mTexColors2 = newTexture.GetPixels32();
			int mTexture2Width = newTexture.width;
			int mTexture2Height = newTexture.height;
			// The layer texture is destroyed once its pixels are copied, so the texture passed in
			// can't be used after this call.
			UnityEngine.Object.DestroyImmediate(newTexture);

			// On the first layer the width and height are 0, so nothing of the 1x1 array is copied
			// and the layer lands on a clear canvas.
			Color32[] mTexColors1 = avatarData.pixels;
			int mTexture1Width = avatarData.width;
			int mTexture1Height = avatarData.height;

			// see if we need to resize the canvas
			bool dirty = false;

			int mMaxWmax1 = avatarData.width;
			int mMaxHmax1 = avatarData.height;

			if (mTexture2Width > mMaxWmax1)
			{
				mMaxWmax1 = mTexture2Width;
				dirty = true;
			}
			if (mTexture2Height > mMaxHmax1)
			{
				mMaxHmax1 = mTexture2Height;
				dirty = true;
			}

			if (dirty)
			{
				avatarData.width = mMaxWmax1;
				avatarData.height = mMaxHmax1;
			}

			Color32[] MixyTexColors = new Color32[mMaxWmax1 * mMaxHmax1];

			// Example: a width of 302 gives (302 - 300) % 10 = 2, and 2 * -31 = -62, while 310
			// gives 0; C# keeps the sign of the left operand, so 298 gives -2, which becomes +62.
			int MofW1 = mPixyScale * ((mTexture1Width - mMinX) % 10);
			int MofH1 = mMaxHmax1 - (mPixyScale * ((mTexture1Height - mMinY) % 10));

			int MofW2 = mPixyScale * ((mTexture2Width - mMinX) % 10);
			int MofH2 = mMaxHmax1 - (mPixyScale * ((mTexture2Height - mMinY) % 10));

			int MofWBG = mPixyScale * ((mMaxWmax1 - mMinX) % 10);
			int MofHBG = mPixyScale * ((mMaxHmax1 - mMinY) % 10);

			// The stored offset comes from the canvas size, and each call overwrites it, so only
			// the size after the last layer counts.
			avatarData.offset.x = MofWBG;
			avatarData.offset.y = MofHBG;

			Color transparent = Color.clear;

			// Each canvas pixel first takes the old canvas pixel at its shifted spot, or clear if
			// that spot is outside the old canvas. The new layer's pixel is then blended over it
			// when its own spot falls inside the layer.
			for (int h = 0; h < mMaxHmax1; h++)
			{
				int hw = h * mMaxWmax1;
				int hwOff2 = (h - (MofH2 - mTexture2Height)) - MofHBG;
				for (int w = 0; w < mMaxWmax1; w++)
				{
					int hwIndex = w + hw;
					int offTexW1 = (w - MofW1 + MofWBG);
					int hwOff = (h - (MofH1 - mTexture1Height)) - MofHBG;
					int offIndex1 = offTexW1 + (hwOff * mTexture1Width);
					int offTexW2 = w - MofW2 + MofWBG;
					int offIndex2 = offTexW2 + (hwOff2 * mTexture2Width);
					if (offTexW1 >= 0 && offTexW1 < mTexture1Width &&
						hwOff >= 0 && hwOff < mTexture1Height)
					{
						MixyTexColors[hwIndex] = mTexColors1[offIndex1];
					}
					else
					{
						MixyTexColors[hwIndex] = transparent;
					}

					if (offTexW2 >= 0 && offTexW2 < mTexture2Width &&
						hwOff2 >= 0 && hwOff2 < mTexture2Height)
					{
						// The new layer is passed as the front color, so later layers in itemOrder
						// cover earlier ones.
						MixyTexColors[hwIndex] = BlendColor(mTexColors2[offIndex2], MixyTexColors[hwIndex]);
					}
				}
			}

			// The array is replaced, not resized in place, so width, height and pixels stay
			// consistent for CreateTexture.
			avatarData.pixels = MixyTexColors;
			MixyTexColors = null;
			mTexColors2 = null;
			mTexColors1 = null;
			System.GC.Collect();
		}

		/// <summary>
		/// Draws the front color over the back color. A fully clear pixel on either side returns
		/// the other unchanged. Otherwise each color channel is weighted by its own alpha, so the
		/// result's channels come out alpha-weighted. Red at alpha 128 over opaque blue gives
		/// roughly (128, 0, 127, 255).
		/// </summary>
		private Color32 BlendColor(Color32 frontColor, Color32 backColor)
		{
			if (frontColor.a == 0x00)
			{
				return backColor;
			}
			else if (backColor.a == 0x00)
			{
				return frontColor;
			}

			Color32 result = Color.clear;
			float frontAlpha = frontColor.a / 255.0f;
			float frontRed = frontColor.r * frontAlpha;
			float frontGreen = frontColor.g * frontAlpha;
			float frontBlue = frontColor.b * frontAlpha;

			float backAlpha = backColor.a / 255.0f;
			float backRed = backColor.r * backAlpha;
			float backGreen = backColor.g * backAlpha;
			float backBlue = backColor.b * backAlpha;

			float complimentaryAlpha = 1.0f - frontAlpha;

			result.r = (byte)(frontRed + (backRed * complimentaryAlpha));
			result.g = (byte)(frontGreen + (backGreen * complimentaryAlpha));
			result.b = (byte)(frontBlue + (backBlue * complimentaryAlpha));
			result.a = (byte)(frontColor.a + (backColor.a * complimentaryAlpha));

			return result;
		}

		/// <summary>
		/// Chooses which layers to draw and in what order. Layers are added in a fixed sequence,
		/// and an item that replaces others removes them after it is added, so the one checked
		/// later wins. Dress drops shirt and pants, sweater drops jacket, and costume drops all
		/// clothing plus glasses. Gown drops costume and most clothing but keeps socks and shoes.
		/// Removing an absent key does nothing, so removals of layers not yet added have no effect.
		/// </summary>
		private void Items(GetInfoAvatarItems payload)
		{
			// Runs first so any defaults are in the payload before layers are chosen; a default
			// fills in only when nothing of that kind, or nothing covering it, was sent.
			CheckAvatarForPants(payload);
			CheckAvatarForTop(payload);

			//note costumes will override shirts and pants in mixers
			items = new Dictionary<AvatarLayers, AvatarItem>();
			itemOrder = new List<AvatarLayers>();

			//add skin
			if (payload.m_skin != null)
			{
				// Download and blend order come from the sequence of itemOrder; the number is only
				// stored on the AvatarItem.
				items.Add(AvatarLayers.SKIN, new AvatarItem(payload.m_skin, 150));
				itemOrder.Add(AvatarLayers.SKIN);
			}
			else
			{
				Debug.LogError("No Avatar Skin ");
			}

			//add eyes
			if (payload.m_eyes != null)
			{
				items.Add(AvatarLayers.EYES, new AvatarItem(payload.m_eyes, 200));
				itemOrder.Add(AvatarLayers.EYES);
			}
			else
			{
				Debug.LogError("No Avatar Eyes ");
			}

			//add mouth
			if (payload.m_mouth != null)
			{
				items.Add(AvatarLayers.MOUTH, new AvatarItem(payload.m_mouth, 250));
				itemOrder.Add(AvatarLayers.MOUTH);
			}
			else
			{
				Debug.LogError("No Avatar Mouth ");
			}

			//add nose
			if (payload.m_nose != null)
			{
				items.Add(AvatarLayers.NOSE, new AvatarItem(payload.m_nose, 300));
				itemOrder.Add(AvatarLayers.NOSE);
			}
			else
			{
			}

			//add hair
			if (payload.m_hair != null)
			{
				items.Add(AvatarLayers.HAIR, new AvatarItem(payload.m_hair, 350));
				itemOrder.Add(AvatarLayers.HAIR);
			}
			else
			{
				Debug.LogError("No Avatar Hair ");
			}

			//add glasses
			if (payload.m_glasses != null)
			{
				items.Add(AvatarLayers.GLASSES, new AvatarItem(payload.m_glasses, 400));
				itemOrder.Add(AvatarLayers.GLASSES);
			}

			//add legs
			if (payload.m_leggings != null)
			{
				items.Add(AvatarLayers.LEGGINGS, new AvatarItem(payload.m_leggings, 500));
				itemOrder.Add(AvatarLayers.LEGGINGS);
			}

			//add socks
			if (payload.m_socks != null)
			{
				items.Add(AvatarLayers.SOCKS, new AvatarItem(payload.m_socks, 550));
				itemOrder.Add(AvatarLayers.SOCKS);
			}

			//add shoes
			if (payload.m_shoes != null)
			{
				items.Add(AvatarLayers.SHOES, new AvatarItem(payload.m_shoes, 600));
				itemOrder.Add(AvatarLayers.SHOES);
			}

			//add pants
			if (payload.m_pants != null)
			{
				items.Add(AvatarLayers.PANTS, new AvatarItem(payload.m_pants, 650));
				itemOrder.Add(AvatarLayers.PANTS);

				//remove mixed clothes
				items.Remove(AvatarLayers.DRESS);
				itemOrder.Remove(AvatarLayers.DRESS);
				items.Remove(AvatarLayers.COSTUME);
				itemOrder.Remove(AvatarLayers.COSTUME);
			}
			else
			{
			}

			//add shirt
			if (payload.m_shirt != null)
			{
				items.Add(AvatarLayers.SHIRT, new AvatarItem(payload.m_shirt, 700));
				itemOrder.Add(AvatarLayers.SHIRT);

				//remove mixed clothes
				items.Remove(AvatarLayers.DRESS);
				itemOrder.Remove(AvatarLayers.DRESS);
				items.Remove(AvatarLayers.COSTUME);
				itemOrder.Remove(AvatarLayers.COSTUME);
			}
			else
			{
			}

			//add dress
			if (payload.m_dress != null)
			{
				items.Add(AvatarLayers.DRESS, new AvatarItem(payload.m_dress, 725));
				itemOrder.Add(AvatarLayers.DRESS);

				//remove mixed clothes
				items.Remove(AvatarLayers.SHIRT);
				itemOrder.Remove(AvatarLayers.SHIRT);
				items.Remove(AvatarLayers.PANTS);
				itemOrder.Remove(AvatarLayers.PANTS);
				items.Remove(AvatarLayers.COSTUME);
				itemOrder.Remove(AvatarLayers.COSTUME);
			}

			//add jacket
			if (payload.m_jacket != null)
			{
				// When both jacket and sweater are sent, the sweater block runs after this one and
				// removes the jacket.
				items.Add(AvatarLayers.JACKET, new AvatarItem(payload.m_jacket, 750));
				itemOrder.Add(AvatarLayers.JACKET);

				//remove mixed clothes
				items.Remove(AvatarLayers.SWEATER);
				itemOrder.Remove(AvatarLayers.SWEATER);
				items.Remove(AvatarLayers.COSTUME);
				itemOrder.Remove(AvatarLayers.COSTUME);
			}

			//add sweater
			if (payload.m_sweater != null)
			{
				items.Add(AvatarLayers.SWEATER, new AvatarItem(payload.m_sweater, 775));
				itemOrder.Add(AvatarLayers.SWEATER);

				//remove mixed clothes
				items.Remove(AvatarLayers.JACKET);
				itemOrder.Remove(AvatarLayers.JACKET);
				items.Remove(AvatarLayers.COSTUME);
				itemOrder.Remove(AvatarLayers.COSTUME);
			}

			if (payload.m_costume != null)
			{
				items.Add(AvatarLayers.COSTUME, new AvatarItem(payload.m_costume, 800));
				itemOrder.Add(AvatarLayers.COSTUME);

				//remove ALL other clothes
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

				// A costume with specialHair set to 1 also hides the hair layer; any other value
				// keeps it.
				if (payload.m_costume.m_itemProperties.m_specialHair == 1)
				{
					items.Remove(AvatarLayers.HAIR);
					itemOrder.Remove(AvatarLayers.HAIR);
				}
			}

			//add gown
			if (payload.m_gown != null)
			{
				items.Add(AvatarLayers.GOWN, new AvatarItem(payload.m_gown, 825));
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

			// The pet is never removed and is added last, so it is drawn over everything.
			if (payload.m_pet != null)
			{
				items.Add(AvatarLayers.PET, new AvatarItem(payload.m_pet, 850));
				itemOrder.Add(AvatarLayers.PET);
			}
		}

		/// <summary>
		/// Adds default pants when nothing covers the legs, that is, no pants, leggings, dress,
		/// gown or costume. It writes into the payload object itself, so the caller's data keeps
		/// the default afterward.
		/// </summary>
		private void CheckAvatarForPants(GetInfoAvatarItems payload)
		{
			bool havePants = false;

			if (payload.m_pants != null || payload.m_leggings != null || payload.m_dress != null || payload.m_gown != null || payload.m_costume != null)
			{
				havePants = true;
			}

			if (!havePants)
			{
				Debug.LogError("No Avatar Pants. Using Default ");

				payload.m_pants = new GetInfoAvatarItem();

				payload.m_pants.m_itemId = 0;
				payload.m_pants.m_itemImagePath = string.Empty;
				payload.m_pants.m_itemRoomImagePath = "/Items/95603/short_shorts_s95603.png";
				payload.m_pants.m_name = "default pants";
				payload.m_pants.m_type = "pants";
			}
		}

		/// <summary>
		/// Only a shirt, dress, sweater, gown or costume counts as a top; a jacket alone doesn't,
		/// so a payload with only a jacket also gets the default shirt under it.
		/// </summary>
		private void CheckAvatarForTop(GetInfoAvatarItems payload)
		{
			bool haveTop = false;

			if (payload.m_shirt != null || payload.m_dress != null || payload.m_sweater != null || payload.m_gown != null || payload.m_costume != null)
			{
				haveTop = true;
			}

			if (!haveTop)
			{
				Debug.LogError("No Avatar Shirt. Useinf Defaut ");

				payload.m_shirt = new GetInfoAvatarItem();

				payload.m_shirt.m_itemId = 0;
				payload.m_shirt.m_itemImagePath = string.Empty;
				payload.m_shirt.m_itemRoomImagePath = "/Items/98402/girl_crew_tshirt_s98402.png";
				payload.m_shirt.m_name = "default top";
				payload.m_shirt.m_type = "shirt";
			}
		}

		public void CleanUp()
		{
		}
	}
}
