/*
 * Runs the drawer panel of the room screen. On Awake it claims the static instance and wires a
 * swipeable handle on standard screens or a location button on wide screens, then sets up the
 * scroll view, category toggles and shopping button. Choosing a category flattens the model's
 * subcategories and items into one list, adding placeholders for empty groups, and hands it to a
 * data controller that feeds an EnhancedScroller. Pointer events from the scroll view either apply
 * a clicked item to the current location or spawn a room item and pass the ongoing drag to it.
 * Handle animations hold input through InputManager until the animation callback releases it, and
 * DrawerItemInfo maps a cell's collapsed state to its size.
 */
using EnhancedUI.EnhancedScroller;
using CYDAVIK.DalneTia.MyRoom.Analytics;
using CYDAVIK.DalneTia.MyRoom.Data;
using static CYDAVIK.DalneTia.MyRoom.Data.MModel;
using CYDAVIK.DalneTia.MyRoom.Input;
using CYDAVIK.DalneTia.MyRoom.UI;
using CYDAVIK.DalneTia.UserData;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;
using System.Linq;
using CYDAVIK.DalneTia.MyRoom;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.UnityAudio.V1;

namespace CYDAVIK.DalneTia.MyRoom
{
    public class Drawer : MonoBehaviour
    {
        /// <summary>
        /// Set by SetupInstance. CleanUp clears it only while it still points to this drawer, so a
        /// later drawer's registration is kept.
        /// </summary>
        public static Drawer Instance = null;

        /// <summary>
        /// The constants up to CLOSE_ANIM are child paths for transform.Find, sound ids and
        /// animation trigger names. ANIM_PROCESS is the key under which input is held while the
        /// drawer animates.
        /// </summary>
        private const string BUTTON_LOCATION = "Location";
        private const string DRAWER_BUTTON = "Handle";
        private const string NEW_BUTTON = "RightPanel/NewItems";
        private const string TOYS_BUTTON = "RightPanel/Toys";
        private const string FURNITURE_BUTTON = "RightPanel/Furniture";
        private const string WALLS_MORE_BUTTON = "RightPanel/WallsAndMore";
        private const string SHOPPING_BUTTON = "RightPanel/GoShopping";
        private const string USERNAME_TEXT = "Name";
        private const string SCROLL_RECT = "Inventory";
        private const string SCROLL_CONTENT = "ScrollContent";
        private const string SCROLLBAR = "Scrollbar";
        private const string RETURN_HIGHLIGHT = "Inventory/RemoveItem";
        private const string SUBCATEGORY_PREFAB = "!PrefabsForBuildOnly/MyRoom/MyRoomSubcategory";
        private const string SOUND_DRAWER_OPEN = "my_room_sfx_drawer_open";
        private const string SOUND_DRAWER_CLOSE = "my_room_sfx_drawer_close";
        private const string OPEN_ANIM = "Drawer_Close_To_Open_Legacy";
        private const string CLOSE_ANIM = "Drawer_Open_To_Close_Legacy";
        private const string PERMA_OPEN = "PermaOpen";
        private const string ANIM_PROCESS = "DrawerAnim";

        private Button locationSelectorButton;
        private Button shoppingButton;
        private Handle handle;
        private GameObject returnItemHighlight;
        private ScrollRectScrollbarAutohide scrollRect;
        private EnhancedScroller enhancedScroller;
        /// <summary>
        /// Starts true on wide screens, where the drawer has no handle and stays open.
        /// </summary>
        private bool isOpen;
        /// <summary>
        /// True while the memory modal is open. Drag-outs and hold audio are ignored until a modal
        /// callback clears it.
        /// </summary>
        private bool isBlocked;

        /// <summary>
        /// Starts at the enum's default value, so a first PopulateCategory call with that same
        /// value is skipped unless forced.
        /// </summary>
        private MModel.MCategoryTypes activeCategory;
        private List<CategoryToggleButton> categoryButtons;
        /// <summary>
        /// SetupSideButtons walks this map to find each category toggle by its child path.
        /// </summary>
        private Dictionary<MModel.MCategoryTypes, string> categoryTransforms = new Dictionary<MModel.MCategoryTypes, string>
        {
            { MModel.MCategoryTypes.NEW_ITEMS, NEW_BUTTON },
            { MModel.MCategoryTypes.TOYS, TOYS_BUTTON },
            { MModel.MCategoryTypes.FURNITURE, FURNITURE_BUTTON },
            { MModel.MCategoryTypes.WALLS_AND_MORE, WALLS_MORE_BUTTON }
        };
        /// <summary>
        /// Labels sent with category-click analytics.
        /// </summary>
        private Dictionary<MModel.MCategoryTypes, string> categoryNames = new Dictionary<MModel.MCategoryTypes, string>()
        {
            { MModel.MCategoryTypes.NEW_ITEMS, "new" },
            { MModel.MCategoryTypes.TOYS, "toys" },
            { MModel.MCategoryTypes.FURNITURE, "furniture" },
            { MModel.MCategoryTypes.WALLS_AND_MORE, "walls and more" }
        };
        /// <summary>
        /// Items on these layers enter the room by being dragged out of the drawer.
        /// </summary>
        private List<MModel.MLocationLayers> draggableLayers = new List<MModel.MLocationLayers>()
        {
            MModel.MLocationLayers.FOREGROUND,
            MModel.MLocationLayers.WINDOWS_AND_DOORS
        };
        /// <summary>
        /// Items on these layers are applied with a single click, changing what the location shows.
        /// </summary>
        private List< MModel.MLocationLayers> clickableLayers = new List<MModel.MLocationLayers>()
        {
            MModel.MLocationLayers.BACKGROUND,
            MModel.MLocationLayers.FLOORS,
            MModel.MLocationLayers.WALLPAPER
        };

        public RectTransform rectTransform;
        private DrawerDataController drawerDataController;
        private MyRoomUIDrawerAnimation drawerAnim;

        private const string DEVICE_MEMORY_ISSUE_TITLE = "Remove Item";
        private const string MEMORY_MODAL_BUTTON_TEXT = "OK";
        private const string TOO_MANY_ITEMS_MESSAGE = "To {0}, you will need to put something else away in the drawer.";
        private const string MEMORY_MODAL_BUTTON_AUDIO_ID = "my_room_vo_ok";

        /// <summary>
        /// Keys are the enum name for toys and furniture and the item type for walls-and-more
        /// items. First is the phrase put into TOO_MANY_ITEMS_MESSAGE and Second is its voice-over
        /// id, so a toy gives "To add this toy, you will need to put something else away in the
        /// drawer."
        /// </summary>
        private Dictionary<string, Tuple<string, string>> MemoryExceptionItemActionStrings = new Dictionary<string, Tuple<string, string>>()
        {
            { MModel.MCategoryTypes.TOYS.ToString(), new Tuple<string, string>("add this toy", "my_room_vo_to_add_this_toy") },
            { MModel.MCategoryTypes.FURNITURE.ToString(), new Tuple<string, string>("add this piece of furniture", "my_room_vo_to_add_this_furniture") },
            { "windows", new Tuple<string, string>("add this window", "my_room_vo_to_add_this_window") },
            { "doors", new Tuple<string, string>("add this door", "my_room_vo_to_add_this_door") },
            { "floors", new Tuple<string, string>("change the floor", "my_room_vo_to_change_the_floor") },
            { "background", new Tuple<string, string>("change the background", "my_room_vo_to_change_the_background") },
            { "wallpaper", new Tuple<string, string>("change the wallpaper", "my_room_vo_to_change_the_wallpaper") },
        };

        public void Awake()
        {
            Setup();
        }

        /// <summary>
        /// Order matters: the aspect setup decides whether handle exists. The scroll view must
        /// exist before any PopulateCategory call, because that call uses enhancedScroller and
        /// drawerDataController.
        /// </summary>
        private void Setup()
        {
            SetupInstance();

            // Wide screens hide the handle and use a location button; 4x3 screens get the handle.
            if (MyRoomManager.Instance.IsAspectRatioWide())
            {
                SetupWideAspect();
            }
            else //4x3
            {
                SetupStandardAspect();
            }

            rectTransform = transform.GetComponent<RectTransform>();

            string userName = UserDataManager.instance.GetUserName();
            transform.Find(USERNAME_TEXT).gameObject.GetComponent<TextMeshProUGUI>().text = userName;

            SetupScrollRect();
            SetupSideButtons();
        }

        private void SetupInstance()
        {
            if (Instance == null)
            {
                Instance = this;
            }
            else
            {
                // A second drawer removes its own component so the first stays the instance.
                Destroy(this);
            }
        }

        private void SetupScrollRect()
        {
            drawerDataController = new DrawerDataController();
            // The autohide scroll rect is added at runtime, and its drag-out, hold and click
            // events drive the item handlers below.
            scrollRect = transform.Find(SCROLL_RECT).gameObject.AddComponent<ScrollRectScrollbarAutohide>();
            scrollRect.OnDragOut += OnItemDragFromDrawer;
            scrollRect.OnHold += OnDrawerItemHold;
            scrollRect.OnClick += OnItemClicked;
            scrollRect.horizontal = false;
            scrollRect.vertical = true;
            scrollRect.movementType = ScrollRect.MovementType.Elastic;
            scrollRect.verticalScrollbar = scrollRect.transform.Find(SCROLLBAR).GetComponent<Scrollbar>();
            scrollRect.verticalScrollbarVisibility = ScrollRect.ScrollbarVisibility.AutoHide;

            /* Required to fix ScrollRectScrollbarAutohide issue. */
            scrollRect.gameObject.SetActive(false);
            enhancedScroller = scrollRect.gameObject.AddComponent<EnhancedScroller>();
            // An empty RectOffset gives the scroller zero padding on every side.
            enhancedScroller.padding = new RectOffset();
            scrollRect.gameObject.SetActive(true);

            /*
             * Scrollbar is outside the scene collider, so we decrease draw order to
             * be last, so it will be hit first.
             */
            int siblingIndex = scrollRect.transform.childCount - 1;
            scrollRect.verticalScrollbar.transform.SetSiblingIndex(siblingIndex);
            // The highlight is a child of the same transform, so moving it to that same last index
            // afterwards places it after the scrollbar.
            returnItemHighlight = transform.Find(RETURN_HIGHLIGHT).gameObject;
            returnItemHighlight.transform.SetSiblingIndex(siblingIndex);
            // The controller keeps this scroller so that SetData in PopulateCategory can fill it.
            drawerDataController.SetScroller(enhancedScroller);
        }

        private void SetupSideButtons()
        {
            categoryButtons = new List<CategoryToggleButton>();

            // Side category buttons
            foreach (KeyValuePair<MModel.MCategoryTypes, string> kvp in categoryTransforms)
            {
                CategoryToggleButton cat = transform.Find(kvp.Value).gameObject.GetComponent<CategoryToggleButton>();
                cat.CategoryType = kvp.Key;
                categoryButtons.Add(cat);
            }
            // This only marks New Items as selected. The list itself is filled when
            // PopulateCategory runs.
            categoryButtons.Find(x => x.CategoryType.Equals(MModel.MCategoryTypes.NEW_ITEMS)).SetSelected();
            categoryButtons.ForEach(cb => cb.OnCategoryClick += OnCategoryButtonClick);

            // Shopping button
            shoppingButton = transform.Find(SHOPPING_BUTTON).GetComponent<Button>();
            shoppingButton.onClick.AddListener(OnShoppingButtonClick);
        }

        private void SetupStandardAspect()
        {
            // Both a tap and a qualifying swipe on the handle end up in OnHandleClick.
            handle = transform.Find(DRAWER_BUTTON).gameObject.AddComponent<Handle>();
            handle.SetListener(OnHandleClick);
            handle.OnSwipe += OnHandleSwiped;
        }

        private void SetupWideAspect()
        {
            // Because handle is never created here, GetHandleRect returns null and CloseDrawer
            // does nothing on this layout.
            transform.Find(DRAWER_BUTTON).gameObject.SetActive(false);
            locationSelectorButton = transform.Find(BUTTON_LOCATION).gameObject.GetComponent<Button>();
            locationSelectorButton.onClick.AddListener(ButtonLocationClicked);
            isOpen = true;
        }

        private void ButtonLocationClicked()
        {
            if (InputManager.Instance.CanButtonBeClicked())
            {
                LocationSelector.Instance.ToggleEnterExit();
                // Analytics are sent only when the toggle left the selector open, not when it
                // closed it.
                if (LocationSelector.Instance.IsOpen())
                {
                    AnalyticsMessenger.SendLocationSelectorClick();
                }
            }
        }

        /// <summary>
        /// force bypasses the same-category skip; Reload uses it to rebuild the current list. New
        /// Items contributes its flat item list with no header. Other categories add each
        /// subcategory header followed by its visible items or a placeholder.
        /// </summary>
        public void PopulateCategory(MModel.MCategoryTypes categoryType, bool force = false)
        {
            if (activeCategory.Equals(categoryType) && !force)
            {
                return;
            }

            activeCategory = categoryType;
            MCategory category = MyRoomManager.Instance.model.categories[categoryType];
            List<MDrawerItem> items = new List<MDrawerItem>();

            if (categoryType.Equals(MCategoryTypes.NEW_ITEMS))
            {
                PopulateSubcategory(ref items, category.items);
            }
            else
            {
                for (var i = 0; i < category.subCategories.Count; i++)
                {
                    PopulateSubcategory(ref items, category.subCategories[i]);
                }
            }

            // Cells are cleared before the new data set so no views from the previous category
            // remain.
            enhancedScroller.ClearAll();
            // Needs a non-empty list. New Items always yields at least a placeholder, but other
            // categories need at least one subcategory.
            MDrawerItem last = items[items.Count - 1];
            // Only a trailing placeholder is flagged isLast; a trailing real item is left
            // unchanged.
            if (last is MSubCategoryEmptyItem)
            {
                ((MSubCategoryEmptyItem)last).isLast = true;
            }
            drawerDataController.SetData(items);
        }

        /// <summary>
        /// Keeps only items whose layer exists in the active location. If none survive, it adds one
        /// placeholder. When a subcategory is passed, the placeholder is linked to it and the
        /// subcategory and all its items are collapsed. Example: three wallpapers in a location
        /// without a wallpaper layer give the header plus one collapsed placeholder.
        /// </summary>
        private void PopulateSubcategory(ref List<MDrawerItem> dataList, List<MSubCategoryItem> subcategoryItems, MSubCategory subcategory = null)
        {
            List<MDrawerItem> list = new List<MDrawerItem>();
            long activeLocationId = MyRoomManager.Instance.model.LocationActiveIdGet();
            MLocation currentLocation = MyRoomManager.Instance.model.LocationGet(activeLocationId);

            foreach (MSubCategoryItem subcatItem in subcategoryItems)
            {
                MItem item = MyRoomManager.Instance.model.ItemGet(subcatItem.memberItemId);
                // The lookup chain runs from memberItemId to the item, from its sku to the
                // details, and then to the layer.
                MItemDetails details = MyRoomManager.Instance.model.ItemDetailsGet(item.sku);
                if (currentLocation.HasLayer(details.layer))
                {
                    list.Add(subcatItem);
                }
            }

            if (list.Count == 0)
            {
                MSubCategoryEmptyItem emptyItem = new MSubCategoryEmptyItem(true);
                if (subcategory != null)
                {
                    subcategory.linkedItems.Add(emptyItem);
                    subcategory.isCollapsed = true;
                    for (int i = 0, count = subcategory.items.Count; i < count; i++)
                    {
                        subcategory.items[i].isCollapsed = true;
                    }
                    emptyItem.isCollapsed = true;
                }
                list.Add(emptyItem);

            }
            // Filtered entries are appended in their original order after anything already in
            // dataList.
            dataList.AddRange(list.ToArray());
        }

        private void PopulateSubcategory(ref List<MDrawerItem> dataList, MSubCategory subCategory)
        {
            // linkedItems is rebuilt on every population, so placeholders linked by earlier builds
            // don't pile up.
            subCategory.linkedItems.Clear();
            subCategory.name = subCategory.displayName;
            // The header is always added, even when nothing under it matches the location.
            dataList.Add(subCategory);
            if (subCategory.items.Count > 0)
            {
                PopulateSubcategory(ref dataList, subCategory.items, subCategory);
            }
            else
            {
                // A subcategory with no items at all gets a collapsed placeholder linked to it and
                // is itself collapsed.
                MSubCategoryEmptyItem emptyItem = new MSubCategoryEmptyItem();
                emptyItem.isCollapsed = true;
                subCategory.linkedItems.Add(emptyItem);
                subCategory.isCollapsed = true;
                dataList.Add(emptyItem);
            }
        }

        /// <summary>
        /// Rebuilds the current category even though it hasn't changed, so model changes show up.
        /// </summary>
        public void Reload()
        {
            PopulateCategory(activeCategory, true);
        }

        /// <summary>
        /// Saves the scroll position, optionally reloads all data, refreshes the visible cells and
        /// then restores the position so the list doesn't jump.
        /// </summary>
        public void Refresh(bool fullRefresh = false)
        {
            float previousScroll = enhancedScroller.ScrollPosition;
            if (fullRefresh)
            {
                enhancedScroller.ReloadData();
            }
            enhancedScroller.RefreshActiveCellViews();
            enhancedScroller.ScrollPosition = previousScroll;
        }

        public void SetActiveHighlight(bool isActive)
        {
            if (isActive)
            {
                returnItemHighlight.SetActive(true);
            }
            else // inactive
            {
                returnItemHighlight.SetActive(false);
            }
        }

        /// <summary>
        /// Null on wide screens, where no handle is created.
        /// </summary>
        public RectTransform GetHandleRect()
        {
            if (handle != null)
            {
                return handle.rectTransform;
            }
            return null;
        }

        private void OnCategoryButtonClick(MModel.MCategoryTypes categoryType)
        {
            if (!InputManager.Instance.CanButtonBeClicked())
            {
                return;
            }
            // A click on the already-active category neither rebuilds the list nor sends
            // analytics.
            if (activeCategory.Equals(categoryType))
            {
                return;
            }
            PopulateCategory(categoryType);
            AnalyticsMessenger.SendCategoryClick(categoryNames[categoryType]);
        }

        private void OnShoppingButtonClick()
        {
            if (!InputManager.Instance.CanButtonBeClicked())
            {
                return;
            }
            AnalyticsMessenger.SendShoppingClick();
            // Sends a navigation request to the ShoppingPlaza destination through the Transmitter.
            NavigationEventRequestedSC sc = new NavigationEventRequestedSC("ShoppingPlaza", null, false);
            Transmitter.instance.Send(sc);
        }

        /// <summary>
        /// isOpen flips as soon as the animation starts, not when it ends. Closing also calls
        /// LocationSelected(false) on the location selector. SetDrawerAnim needs drawerAnim to have
        /// been set by SetAnimation.
        /// </summary>
        private void OnHandleClick()
        {
            if (!InputManager.Instance.CanButtonBeClicked())
            {
                return;
            }
            if (isOpen)
            {
                SetDrawerAnim(CLOSE_ANIM, SOUND_DRAWER_CLOSE);
                LocationSelector.Instance.LocationSelected(false);
            }
            else
            {
                SetDrawerAnim(OPEN_ANIM, SOUND_DRAWER_OPEN);
            }
            isOpen = !isOpen;
        }

        public bool GetIsOpen()
        {
            return isOpen;
        }

        public void CloseDrawer()
        {
            // Acts only on 4x3 screens while open, and goes through OnHandleClick, so the same
            // input gate and sound apply.
            if (MyRoomManager.Instance.IsAspectRatio4x3() && isOpen)
            {
                OnHandleClick();
            }
        }

        /// <summary>
        /// A right swipe closes an open drawer and a left swipe opens a closed one; any other swipe
        /// is ignored.
        /// </summary>
        private void OnHandleSwiped(SwipeDirection swipeDirection)
        {
            bool toggleOpen = false;
            if (isOpen)
            {
                if (swipeDirection.Equals(SwipeDirection.RIGHT))
                {
                    toggleOpen = true;
                }
            }
            else
            {
                if (swipeDirection.Equals(SwipeDirection.LEFT))
                {
                    toggleOpen = true;
                }
            }
            if (toggleOpen)
            {
                OnHandleClick();
            }
        }

        /// <summary>
        /// A click on a subcategory header calls ToggleOpen(true) on it. A click on an item applies
        /// it to the current location only when its layer is clickable, it isn't already in use
        /// (backgrounds excepted) and the memory limit allows one more item.
        /// </summary>
        private void OnItemClicked(PointerEventData eventData, GameObject pointerObject)
        {
            // Clicks use the drag permission, not the button permission.
            if (!InputManager.Instance.CanItemBeDragged())
            {
                return;
            }
            DrawerItem item = pointerObject.GetComponentInParent<DrawerItem>();
            if (item == null)
            {
                ItemSubcategory subCategory = pointerObject.GetComponentInParent<ItemSubcategory>();
                if (subCategory != null)
                {
                    subCategory.ToggleOpen(true);
                }
                return;
            }

            long itemId = item.memberItemId;
            MItem inventoryItem = MyRoomManager.Instance.model.ItemGet(itemId);
            MItemDetails itemDetail = MyRoomManager.Instance.model.ItemDetailsGet(inventoryItem.sku);
            if (!clickableLayers.Contains(itemDetail.layer))
            {
                return;
            }

            bool inUse = MyRoomManager.Instance.model.ItemInUse(itemId);
            // An in-use background still passes and is sent to ChangeItem again; other clickable
            // layers stop here.
            if (inUse == true && itemDetail.layer != MLocationLayers.BACKGROUND)
            {
                return;
            }

            // Asks whether adding one more item would go over the low-memory limit.
            int temporaryItemCount = 1;
            if (MyRoomManager.Instance.IsLowMemoryItemExceeded(temporaryItemCount))
            {
                OpenMemoryExceptionModal(itemDetail);
                return;
            }
            Location currentLocation = LocationSelector.Instance.LocationCurrentGet();
            currentLocation.ChangeItem(itemId);
        }

        /// <summary>
        /// Runs when a pointer drags out of the scroll view. After the layer, use and memory checks
        /// it creates a room item at the pointer, then redirects the same gesture to that item so
        /// the user keeps dragging without lifting.
        /// </summary>
        private void OnItemDragFromDrawer(PointerEventData eventData, GameObject pointerObject)
        {
            if (!InputManager.Instance.CanItemBeDragged() || isBlocked)
            {
                return;
            }
            DrawerItem item = pointerObject.GetComponentInParent<DrawerItem>();
            if (item == null)
            {
                return;
            }
            long itemId = item.memberItemId;
            MItem inventoryItem = MyRoomManager.Instance.model.ItemGet(itemId);
            MItemDetails itemDetail = MyRoomManager.Instance.model.ItemDetailsGet(inventoryItem.sku);
            if (!draggableLayers.Contains(itemDetail.layer))
            {
                return;
            }
            bool inUse = MyRoomManager.Instance.model.ItemInUse(itemId);
            if (inUse)
            {
                return;
            }

            int temporaryItemCount = 1;
            if (MyRoomManager.Instance.IsLowMemoryItemExceeded(temporaryItemCount))
            {
                OpenMemoryExceptionModal(itemDetail);
                // Clearing pointerDrag stops the event system from sending further drag events for
                // this gesture.
                eventData.pointerDrag = null;
                return;
            }

            item.PlayNameAudio();

            Location currentLocation = LocationSelector.Instance.LocationCurrentGet();
            RoomItem roomItem = currentLocation.AddItem(itemId, item.sku);
            roomItem.isFromDrawer = true;
            roomItem.recenterAfterLoad = true;
            // Moves the new item to the pointer's world position before it recenters itself.
            roomItem.transform.position = Camera.main.ScreenToWorldPoint(eventData.position);
            roomItem.ForceRecenter();

            // Refreshes the visible cells so the drawer reflects that the item is now in use.
            Refresh();
            // The drag target is switched to the new item, and pointer-down and begin-drag are
            // sent to it by hand so it picks up the drag in progress.
            eventData.pointerDrag = roomItem.gameObject;
            ExecuteEvents.Execute(roomItem.gameObject, eventData, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.Execute(roomItem.gameObject, eventData, ExecuteEvents.beginDragHandler);
        }

        private void OpenMemoryExceptionModal(MItemDetails itemDetails)
        {
            // Takes the item's first category other than New Items. Walls-and-more items use their
            // itemType instead, and the resulting key must exist in
            // MemoryExceptionItemActionStrings or the lookup throws.
            MCategoryTypes itemCategory = itemDetails.categories.Find(x => !x.category.Equals(MCategoryTypes.NEW_ITEMS)).category;
            string itemCategoryString = itemCategory.ToString();
            if (itemCategory.Equals(MCategoryTypes.WALLS_AND_MORE))
            {
                itemCategoryString = itemDetails.itemType;
            }
            Tuple<string, string> memoryExceptionItemActionString = MemoryExceptionItemActionStrings[itemCategoryString];
            // For a floor item the body reads "To change the floor, you will need to put something
            // else away in the drawer."
            string body = string.Format(TOO_MANY_ITEMS_MESSAGE, memoryExceptionItemActionString.First);
            MemoryExceededModal.MemoryExceededParameters parameters = new MemoryExceededModal.MemoryExceededParameters();
            parameters.acceptButtonText = MEMORY_MODAL_BUTTON_TEXT;
            parameters.m_title = DEVICE_MEMORY_ISSUE_TITLE;
            parameters.m_message = body;
            parameters.messageAudioId = memoryExceptionItemActionString.Second;
            parameters.acceptAudioId = MEMORY_MODAL_BUTTON_AUDIO_ID;
            // Both accepting and cancelling the modal clear isBlocked.
            parameters.m_acceptCallback = OnMemoryExceptionModalClosed;
            parameters.m_cancelCallback = OnMemoryExceptionModalClosed;
            parameters.hideCloseButton = false;
            parameters.isTopMessage = true;

            MemoryExceededModal.Create((RectTransform)MyRoomManager.Instance.transform, parameters);
            // Set after the modal is created, so drag-outs and holds are ignored until one of the
            // callbacks runs.
            isBlocked = true;
        }

        private void OnMemoryExceptionModalClosed()
        {
            try
            {
                isBlocked = false;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Holding an item only plays its name audio; it is ignored while blocked or while button
        /// clicks are disallowed.
        /// </summary>
        private void OnDrawerItemHold(PointerEventData eventData, GameObject pointerObject)
        {
            if (!InputManager.Instance.CanButtonBeClicked() || isBlocked)
            {
                return;
            }
            DrawerItem item = pointerObject.GetComponentInParent<DrawerItem>();
            if (item != null)
            {
                item.PlayNameAudio();
            }
        }

        /// <summary>
        /// Plays the trigger, holds input under ANIM_PROCESS and plays the sound.
        /// AnimationEndCallback releases the hold once the animation reports completion.
        /// </summary>
        private void SetDrawerAnim(string animTrigger, string drawerSound)
        {
            drawerAnim.Play(animTrigger);
            InputManager.Instance.ProcessSet(ANIM_PROCESS);
            UnityAudioPlayerController.instance.PlaySoundById(drawerSound, null, null, false);
        }

        /// <summary>
        /// Registers AnimationEndCallback on the animation so the input hold set in SetDrawerAnim
        /// is released.
        /// </summary>
        public void SetAnimation(MyRoomUIDrawerAnimation _anim)
        {
            drawerAnim = _anim;
            drawerAnim.callback = AnimationEndCallback;
        }

        public void AnimationEndCallback()
        {
            InputManager.Instance.ProcessRelease(ANIM_PROCESS);
        }

        /// <summary>
        /// Removes the handle, category, shopping and scroll listeners, clears the scroller and
        /// tears down the animation. The handle is unhooked only when it was created on a 4x3
        /// screen.
        /// </summary>
        public void CleanUp()
        {
            if (handle != null)
            {
                handle.UnsetListener(OnHandleClick);
                handle.OnSwipe -= OnHandleSwiped;
            }
            enhancedScroller.ClearAll();
            categoryButtons.ForEach(cb => cb.OnCategoryClick -= OnCategoryButtonClick);
            shoppingButton.onClick.RemoveListener(OnShoppingButtonClick);
            scrollRect.OnDragOut -= OnItemDragFromDrawer;
            scrollRect.OnClick -= OnItemClicked;
            scrollRect.OnHold -= OnDrawerItemHold;
            if (Instance == this)
            {
                Instance = null;
            }
            if (drawerAnim != null)
            {
                drawerAnim.CleanUp();
                drawerAnim = null;
            }
        }
    }

    /// <summary>
    /// Pairs a cell view prefab with its open and collapsed sizes. The indexer takes the collapsed
    /// flag, so for an info built with sizes 120 open and 40 closed, info[true] is 40 and
    /// info[false] is 120.
    /// </summary>
    public class DrawerItemInfo
    {
        private Dictionary<bool, float> IsCollapsedCellSize;
        public DrawerItemCellView CellView;

        public DrawerItemInfo(float openSize, float closedSize, string cellViewPrefabName)
        {
            this.IsCollapsedCellSize = new Dictionary<bool, float>() { [true] = closedSize, [false] = openSize };
            // Loads the prefab from Resources by name and keeps its DrawerItemCellView component.
            this.CellView = Resources.Load<GameObject>(cellViewPrefabName).GetComponent<DrawerItemCellView>();
        }

        public float this[bool value]
        {
            get
            {
                return IsCollapsedCellSize[value];
            }
        }
    }
}
