/*
 * Keeps the avatar's items, at most one per layer, and the order in which they are drawn and
 * downloaded. AddItem, RemoveItem and Prepare run the same sequence: resolve conflicts between
 * layers, add a default shirt or pants when nothing covers the top or legs, then rebuild
 * itemOrder, which also fills in default skin and hair. DownloadAll walks itemOrder one item at a
 * time, starting each download only after the previous one succeeds, and stops at the first
 * failure. Items pushed out of a layer are parked in cleanupItems until CleanupItems or CleanUp
 * releases their textures.
 */
using UnityEngine;
using System.Collections.Generic;
using CYDAVIK.Avatar.V1.Interface;

namespace CYDAVIK.Avatar.V1
{
	public class AvatarLayerData {
		//----Layer Data ----//
		private AvatarItemData defaultHair;
		/// <summary>
		/// This and defaultHair are templates that OrderItems copies when the skin or hair layer is
		/// empty; each stays null until its setter receives a non-null item.
		/// </summary>
		private AvatarItemData defaultSkin;

		/// <summary>
		/// Rebuilt from scratch by OrderItems, so it lists only layers present in items, in drawing
		/// order.
		/// </summary>
		public List<AvatarLayers> itemOrder;
		public Dictionary<AvatarLayers, AvatarItemData> items;

		//Cleanup
		public List<AvatarItemData> cleanupItems;
		
		// Internal Function specific
		private IAvatarWebService _webService;
		/// <summary>
		/// Position in itemOrder of the download in progress; DownloadAll resets it to 0.
		/// </summary>
		private int downloadIndex;
		private System.Action<AvatarLayerData> SuccessCallback;
		private System.Action FailureCallback;
		//-----------------------------------------By Layer-----------------------------------------
		
		public AvatarLayerData(IAvatarWebService webService) {
			_webService = webService;
			itemOrder = new List<AvatarLayers>();
			items = new Dictionary<AvatarLayers, AvatarItemData>();
			cleanupItems = new List<AvatarItemData>();
		}
		
		public void SetDefaultHair(AvatarItem item) {
			if (item == null) {
				return;
			}
			defaultHair = new AvatarItemData ();
			defaultHair.avatarItem = item;
		}
		
		public void SetDefaultSkin(AvatarItem item) {
			if (item == null) {
				return;
			}
			defaultSkin = new AvatarItemData ();
			defaultSkin.avatarItem = item;
		}
		
		public void AddItem(AvatarLayers type, AvatarItem item) {
			AvatarItemData tempItem = new AvatarItemData ();
			tempItem.avatarItem = item;
			AddItem (type, tempItem);
		}
		
		/// <summary>
		/// The conflict rules run before the new item is stored and use the added layer to push out
		/// incompatible ones; for example, adding PANTS while a DRESS is worn moves the dress to
		/// cleanupItems. The default checks and ordering run afterward, so they see the final set.
		/// </summary>
		public void AddItem(AvatarLayers type, AvatarItemData itemData) {
			ApplyItemsRulesForUpdate(type, itemData);
			AddItemData (type, itemData);
			CheckAvatarForPants ();
			CheckAvatarForTop ();
			OrderItems ();
		}
		
		/// <summary>
		/// After a removal the general ApplytemsRules runs instead of the per-layer update rules,
		/// and a default may refill the emptied layer; removing the only SHIRT, with no dress,
		/// sweater, gown or costume present, puts the default shirt back.
		/// </summary>
		public void RemoveItem(AvatarLayers type) {
			RemoveItemData (type);
			ApplytemsRules ();
			CheckAvatarForPants ();
			CheckAvatarForTop ();
			OrderItems ();
		}
		
		/// <summary>
		/// The callbacks are kept in fields because each item's reply comes back through
		/// DownloadNextSuccess or DownloadNextFail; an empty itemOrder calls onSuccess at once.
		/// </summary>
		public void DownloadAll(System.Action<AvatarLayerData> onSuccess, System.Action onFail = null) {
			SuccessCallback = onSuccess;
			FailureCallback = onFail;
			downloadIndex = 0;
			
			DownloadCheck ();
		}
		
		void DownloadAllDone() {
			SuccessCallback(this);
		}
		
		void DownloadAllFail() {
			if (FailureCallback != null)
				FailureCallback ();
		}
		
		/// <summary>
		/// Each success increments downloadIndex and returns here, so three layers are fetched at
		/// indexes 0, 1 and 2 and then DownloadAllDone runs. An item that already has a texture
		/// reports success synchronously, so the chain can recurse without waiting.
		/// </summary>
		void DownloadCheck() {
			if (downloadIndex < itemOrder.Count) {
				DownloadNext ();
			} else {
				DownloadAllDone ();
			}
		}
		
		void DownloadNext() {
			// Looks the item up by layer, so every layer in itemOrder must still be a key in items
			// when its turn comes.
			AvatarLayers order = itemOrder [downloadIndex];
			AvatarItemData tempItemData = items [order];
			tempItemData.DownloadItem (_webService, DownloadNextSuccess, DownloadNextFail);
		}
		
		void DownloadIncrement() {
			downloadIndex++;
			DownloadCheck ();
		}
		
		/// <summary>
		/// A failure ends the chain: downloadIndex stays at the failed item and later items are
		/// never requested.
		/// </summary>
		void DownloadNextFail() {
			DownloadAllFail ();
		}
		
		void DownloadNextSuccess() {
			DownloadIncrement ();
		}
		
		
		//-----------------------------------------Item Data Functions-----------------------------------------
		public virtual void AddItemData(AvatarLayers itemLayer, AvatarItem item) {
			AvatarItemData tempItemData = new AvatarItemData ();
			tempItemData.avatarItem = item;
			AddItemData (itemLayer, tempItemData);
		}
		
		/// <summary>
		/// A replaced item is parked in cleanupItems rather than destroyed, so its texture stays
		/// valid until CleanupItems runs.
		/// </summary>
		public virtual void AddItemData(AvatarLayers itemLayer, AvatarItemData itemData) {
			if (items.ContainsKey (itemLayer)) {
				cleanupItems.Add(items [itemLayer]);
				items [itemLayer] = itemData;
			} else {
				items.Add (itemLayer, itemData);
			}
		}

		/// <summary>
		/// Does nothing when the layer is empty; a removed item is parked in cleanupItems just like
		/// a replaced one.
		/// </summary>
		protected void RemoveItemData(AvatarLayers itemLayer) {
			if (items.ContainsKey (itemLayer)) {
				cleanupItems.Add(items [itemLayer]);
				items.Remove (itemLayer);
			}
		}

		//----Functions ---//
		public void Prepare() {
			// Runs the same steps as RemoveItem. A set filled directly through AddItemData, which
			// applies no rules, thereby gets its conflicts resolved, its defaults added and its
			// order built.
			ApplytemsRules (); 
			CheckAvatarForPants ();
			CheckAvatarForTop ();
			OrderItems ();
		}

		/// <summary>
		/// The checks run in this fixed order and each one sees the earlier removals, so earlier
		/// layers win. With PANTS, DRESS and COSTUME all present, the PANTS check removes DRESS and
		/// COSTUME, and the later checks for those layers then find nothing. Likewise JACKET beats
		/// SWEATER.
		/// </summary>
		protected void ApplytemsRules() {
			if (items.ContainsKey (AvatarLayers.PANTS)) {
				RemoveItemData(AvatarLayers.DRESS);
				RemoveItemData(AvatarLayers.COSTUME);
			}
			
			if (items.ContainsKey (AvatarLayers.SHIRT)) {
				RemoveItemData(AvatarLayers.DRESS);
				RemoveItemData(AvatarLayers.COSTUME);
			}
			
			if (items.ContainsKey (AvatarLayers.DRESS)) {
				RemoveItemData(AvatarLayers.SHIRT);
				RemoveItemData(AvatarLayers.PANTS);
				RemoveItemData(AvatarLayers.COSTUME);
			}
			
			if (items.ContainsKey (AvatarLayers.JACKET)) {
				RemoveItemData(AvatarLayers.SWEATER);
				RemoveItemData(AvatarLayers.COSTUME);
			}
			
			if (items.ContainsKey (AvatarLayers.SWEATER)) {
				RemoveItemData(AvatarLayers.JACKET);
				RemoveItemData(AvatarLayers.COSTUME);
			}
			
			if (items.ContainsKey (AvatarLayers.COSTUME)) {
				RemoveItemData(AvatarLayers.DRESS);
				RemoveItemData(AvatarLayers.SHIRT);
				RemoveItemData(AvatarLayers.PANTS);
				RemoveItemData(AvatarLayers.JACKET);
				RemoveItemData(AvatarLayers.SWEATER);
				RemoveItemData(AvatarLayers.GLASSES);
				RemoveItemData(AvatarLayers.LEGGINGS);
				RemoveItemData(AvatarLayers.SOCKS);
				RemoveItemData(AvatarLayers.SHOES);

				// A costume whose item has hasSpecialHair also displaces the hair layer; the
				// costume's avatarItem is read directly here.
				if (items[AvatarLayers.COSTUME].avatarItem.hasSpecialHair) {
					RemoveItemData(AvatarLayers.HAIR);
				}
			}
			
			// A gown, unlike a costume, keeps socks, shoes and hair.
			if (items.ContainsKey (AvatarLayers.GOWN)) {
				RemoveItemData(AvatarLayers.DRESS);
				RemoveItemData(AvatarLayers.SHIRT);
				RemoveItemData(AvatarLayers.PANTS);
				RemoveItemData(AvatarLayers.JACKET);
				RemoveItemData(AvatarLayers.SWEATER);
				RemoveItemData(AvatarLayers.GLASSES);
				RemoveItemData(AvatarLayers.LEGGINGS);
				RemoveItemData(AvatarLayers.COSTUME);
			}
		}

		/// <summary>
		/// Here the added layer wins: it pushes out any conflicting layers already present before
		/// AddItemData stores it. Adding a JACKET over a SWEATER, for example, drops the sweater.
		/// </summary>
		void ApplyItemsRulesForUpdate(AvatarLayers addedType, AvatarItemData avatarItemData) {
			if (addedType == AvatarLayers.COSTUME) {
				RemoveItemData(AvatarLayers.DRESS);
				RemoveItemData(AvatarLayers.GLASSES);
				RemoveItemData(AvatarLayers.GOWN);
				RemoveItemData(AvatarLayers.JACKET);
				RemoveItemData(AvatarLayers.LEGGINGS);
				RemoveItemData(AvatarLayers.PANTS);
				RemoveItemData(AvatarLayers.SHIRT);
				RemoveItemData(AvatarLayers.SHOES);
				RemoveItemData(AvatarLayers.SOCKS);
				RemoveItemData(AvatarLayers.SWEATER);
				
				// Reads the incoming costume's own item, which must therefore be non-null.
				if (avatarItemData.avatarItem.hasSpecialHair) {
					RemoveItemData(AvatarLayers.HAIR);
				}
			}
			if (addedType == AvatarLayers.DRESS) {
				RemoveItemData(AvatarLayers.COSTUME);
				RemoveItemData(AvatarLayers.GOWN);
				RemoveItemData(AvatarLayers.PANTS);
				RemoveItemData(AvatarLayers.SHIRT);
			}
			if (addedType == AvatarLayers.GLASSES)
			{
				RemoveItemData(AvatarLayers.COSTUME);
				RemoveItemData(AvatarLayers.GOWN);
			}
			if (addedType == AvatarLayers.GOWN) {
				RemoveItemData(AvatarLayers.DRESS);
				RemoveItemData(AvatarLayers.SHIRT);
				RemoveItemData(AvatarLayers.PANTS);
				RemoveItemData(AvatarLayers.JACKET);
				RemoveItemData(AvatarLayers.SWEATER);
				RemoveItemData(AvatarLayers.GLASSES);
				RemoveItemData(AvatarLayers.LEGGINGS);
				RemoveItemData(AvatarLayers.COSTUME);
			}
			// Hair displaces a costume only when that costume supplies its own hair; an ordinary
			// costume stays.
			if (addedType == AvatarLayers.HAIR)
			{
				if (items.ContainsKey(AvatarLayers.COSTUME))
				{
					if (items[AvatarLayers.COSTUME].avatarItem.hasSpecialHair)
					{
						RemoveItemData(AvatarLayers.COSTUME);
					}
				}
			}
			if (addedType == AvatarLayers.JACKET)
			{
				RemoveItemData(AvatarLayers.COSTUME);
				RemoveItemData(AvatarLayers.GOWN);
				RemoveItemData(AvatarLayers.SWEATER);
			}
			if (addedType == AvatarLayers.LEGGINGS)
			{
				RemoveItemData(AvatarLayers.COSTUME);
				RemoveItemData(AvatarLayers.GOWN);
			}
			if (addedType == AvatarLayers.PANTS)
			{
				RemoveItemData(AvatarLayers.COSTUME);
				RemoveItemData(AvatarLayers.DRESS);
				RemoveItemData(AvatarLayers.GOWN);
			}
			if (addedType == AvatarLayers.SHIRT)
			{
				RemoveItemData(AvatarLayers.COSTUME);
				RemoveItemData(AvatarLayers.DRESS);
				RemoveItemData(AvatarLayers.GOWN);
			}
			if (addedType == AvatarLayers.SHOES)
			{
				RemoveItemData(AvatarLayers.COSTUME);
			}
			if (addedType == AvatarLayers.SOCKS)
			{
				RemoveItemData(AvatarLayers.COSTUME);
			}
			if (addedType == AvatarLayers.SWEATER)
			{
				RemoveItemData(AvatarLayers.COSTUME);
				RemoveItemData(AvatarLayers.GOWN);
				RemoveItemData(AvatarLayers.JACKET);
			}
		}
		
		/// <summary>
		/// Any of these five layers counts as covering the legs. Otherwise a default item built
		/// from AvatarDefaults goes into PANTS through AddItemData, which skips the conflict rules.
		/// </summary>
		private void CheckAvatarForPants() {
			bool hasPants = false;
			if (items.ContainsKey (AvatarLayers.PANTS) ||
			    items.ContainsKey (AvatarLayers.LEGGINGS) ||
			    items.ContainsKey (AvatarLayers.DRESS) ||
			    items.ContainsKey (AvatarLayers.GOWN) ||
			    items.ContainsKey (AvatarLayers.COSTUME)) {
				hasPants = true;
			}
			
			if (!hasPants) {
				Debug.LogError ("No Avatar Pants. Using Default ");
				AvatarItem tempItem = new AvatarItem();
				tempItem.itemImagePath = AvatarDefaults.PANTS_IMAGE_PATH;
				tempItem.offset = AvatarDefaults.PANTS_OFFSET;
				tempItem.pivot = AvatarDefaults.PANTS_PIVOT;
				AddItemData(AvatarLayers.PANTS, tempItem);
			}
		}
		
		/// <summary>
		/// SWEATER counts as a top but JACKET does not, so a jacket alone still gets the default
		/// shirt added.
		/// </summary>
		private void CheckAvatarForTop() {
			bool hasTop = false;
			if (items.ContainsKey (AvatarLayers.SHIRT) ||
			    items.ContainsKey (AvatarLayers.DRESS) ||
			    items.ContainsKey (AvatarLayers.SWEATER) ||
			    items.ContainsKey (AvatarLayers.GOWN) ||
			    items.ContainsKey (AvatarLayers.COSTUME)) {
				hasTop = true;
			}
			
			if (!hasTop) {
				AvatarItem tempItem = new AvatarItem();
				tempItem.itemImagePath = AvatarDefaults.SHIRT_IMAGE_PATH;
				tempItem.offset = AvatarDefaults.SHIRT_OFFSET;
				tempItem.pivot = AvatarDefaults.SHIRT_PIVOT;
				AddItemData(AvatarLayers.SHIRT, tempItem);
			}
		}
		
		/// <summary>
		/// The checks follow the drawing order, which matches ascending AvatarLayers values from
		/// SKIN at 150 to PET at 850. A missing skin is filled with a copy of defaultSkin, and when
		/// no default skin was set that copy has a null avatarItem, which DownloadItem reports as
		/// an immediate success.
		/// </summary>
		private void OrderItems() {
			itemOrder = new List<AvatarLayers> ();
			if (items.ContainsKey (AvatarLayers.SKIN)) {
				itemOrder.Add (AvatarLayers.SKIN);
			} else {
				Debug.LogError ("No Avatar Skin ");
				
				itemOrder.Add (AvatarLayers.SKIN);
				AvatarItemData tempItemData = new AvatarItemData(defaultSkin);
				items.Add (AvatarLayers.SKIN, tempItemData);
			}
			
			if (items.ContainsKey (AvatarLayers.EYES)) {
				itemOrder.Add (AvatarLayers.EYES);
			} else {
				Debug.LogError ("No Avatar Eyes ");
			}
			
			if (items.ContainsKey (AvatarLayers.MOUTH)) {
				itemOrder.Add (AvatarLayers.MOUTH);
			} else {
				Debug.LogError ("No Avatar Mouth ");
			}
			
			if (items.ContainsKey (AvatarLayers.NOSE)) {
				itemOrder.Add (AvatarLayers.NOSE);
			}
			
			if (items.ContainsKey (AvatarLayers.HAIR)) {
				itemOrder.Add (AvatarLayers.HAIR);
			} else {
				// Default hair is left out when a special-hair costume is worn, and also when no
				// default hair was set, because copying a null template yields no avatarItem.
				bool addHair = true;
				if (items.ContainsKey(AvatarLayers.COSTUME))
				{
					if (items[AvatarLayers.COSTUME].avatarItem.hasSpecialHair)
					{
						addHair = false;
					}
				}
				
				if (addHair)
				{
					AvatarItemData tempItemData = new AvatarItemData(defaultHair);
					if (tempItemData.avatarItem == null)
					{
						//Do nothing
                        //For gender neutral avi's
					}
					else
					{
						itemOrder.Add(AvatarLayers.HAIR);
						items.Add(AvatarLayers.HAIR, tempItemData);
					}
				}
			}
			
			if (items.ContainsKey (AvatarLayers.GLASSES)) {
				itemOrder.Add (AvatarLayers.GLASSES);
			}
			
			if (items.ContainsKey (AvatarLayers.LEGGINGS)) {
				itemOrder.Add (AvatarLayers.LEGGINGS);
			}
			
			if (items.ContainsKey (AvatarLayers.SOCKS)) {
				itemOrder.Add (AvatarLayers.SOCKS);
			}
			
			if (items.ContainsKey (AvatarLayers.SHOES)) {
				itemOrder.Add (AvatarLayers.SHOES);
			}
			if (items.ContainsKey (AvatarLayers.PANTS)) {
				itemOrder.Add (AvatarLayers.PANTS);
			}
			
			if (items.ContainsKey (AvatarLayers.SHIRT)) {
				itemOrder.Add (AvatarLayers.SHIRT);
			}
			if (items.ContainsKey (AvatarLayers.DRESS)) {
				itemOrder.Add (AvatarLayers.DRESS);
			}
			
			if (items.ContainsKey (AvatarLayers.JACKET)) {
				itemOrder.Add (AvatarLayers.JACKET);
			}
			
			if (items.ContainsKey (AvatarLayers.SWEATER)) {
				itemOrder.Add (AvatarLayers.SWEATER);
			}
			
			if (items.ContainsKey (AvatarLayers.COSTUME)) {
				itemOrder.Add (AvatarLayers.COSTUME);
			}
			
			if (items.ContainsKey (AvatarLayers.GOWN)) {
				itemOrder.Add (AvatarLayers.GOWN);
			}
			
			if (items.ContainsKey (AvatarLayers.PET)) {
				itemOrder.Add (AvatarLayers.PET);
			}
		}
		//----End Functions ---//
		
		//Cleanup
		public void CleanupItems() {
			// Walks backward so that RemoveAt never shifts an entry not yet visited; each parked
			// item has its texture destroyed and its references cleared.
			int tempCleanupCount = cleanupItems.Count;
			
			for (int i=tempCleanupCount -1; i >= 0; i--) {
				cleanupItems [i].CleanUp ();
				cleanupItems.RemoveAt (i);
			}
		}
		
		/// <summary>
		/// Releases the default templates, then the parked items, then each item listed in
		/// itemOrder. The collections are null afterward, so this object cannot be reused.
		/// </summary>
		public void CleanUp() {
			if (defaultHair != null) {
				defaultHair.CleanUp();
			}
			if (defaultSkin != null) {
				defaultSkin.CleanUp();
			}
			
			CleanupItems ();
			
			for (int i = 0; i < itemOrder.Count; i++) {
				AvatarLayers order = itemOrder[i];
				items[order].CleanUp();
			}
			
			cleanupItems = null;
			items = null;
			itemOrder = null;
		}
	}
}
