/*
 * Supplies the store's dialog text, audio keys and layout numbers through virtual properties, so a
 * subclass can replace any of them; because the constructor is protected, only subclasses can be
 * created. The constructor sorts audio keys into six preload groups by reading those properties,
 * and the Preload…Check methods test a key against one group. AudioId joins a prefix and an asset
 * name into an audio id. CleanUp drops all six lists, after which the checks and PRELOAD
 * properties can no longer be used.
 */
using System.Collections.Generic;
using CYDAVIK.Store.Interface;

namespace CYDAVIK.Store
{
    public class StoreConstants : IStoreConstants
    {
        public virtual string ENDPOINT_KEY
        {
            get { return "shopping"; }
        }

        public virtual string ASSETS_KEY
        {
            get { return ""; }
        }

        public virtual string AUDIO_PREFIX
        {
            get { return ""; }
        }

        public virtual string PLATFORM_STORE
        {
            get { return ""; }
        }

        public virtual string AUDIO_ASSET_BACKGOUND
        {
            get { return "background"; }
        }

        public virtual string AUDIO_ASSET_NO
        {
            get { return "no"; }
        }

        public virtual string AUDIO_ASSET_YES
        {
            get { return "yes"; }
        }

        public virtual string AUDIO_VO_YOU_ALREADY_HAVE_ONE
        {
            get { return "you_already_have_one"; }
        }

        public virtual string AUDIO_ASSET_BUY_NOW
        {
            get { return "buy_now"; }
        }

        public virtual string AUDIO_ASSET_BUY_MULTIPLE_ITEMS
        {
            get { return "buy_multiple_item"; }
        }

        public virtual string AUDIO_ASSET_BUY_SINGLE_ITEM
        {
            get { return "buy_single_item"; }
        }

        public virtual string AUDIO_ASSET_BUY_SINGLE_ITEM_ALREADY_OWN
        {
            get { return "buy_single_item_already_own"; }
        }

        public virtual string AUDIO_ASSET_CONTINUE_SHOPPING
        {
            get { return "continue_shopping"; }
        }

        public virtual string AUDIO_ASSET_PURCHASE_SUCCESS
        {
            get { return "sfx_purchase"; }
        }

        public virtual string AUDIO_ASSET_EARN_TICKETS
        {
            get { return "earn_tickets"; }
        }

        public virtual string AUDIO_ASSET_CLOSE
        {
            get { return "close"; }
        }

        public virtual string AUDIO_ASSET_REMOVE_EFFECT
        {
            get { return "sfx_delete"; }
        }

        public virtual string AUDIO_ASSET_REMOVE
        {
            get { return "vo_remove"; }
        }

        /// <summary>
        /// The field is protected so a subclass constructor can add or remove keys after the base
        /// constructor has filled the list.
        /// </summary>
        protected List<string> _preload_audio_background;
        /// <summary>
        /// Returns the live list rather than a copy, so any change made through it is also seen by
        /// PreloadAudioBackgroundCheck.
        /// </summary>
        public virtual List<string> PRELOAD_AUDIO_BACKGROUND
        {
            get { return _preload_audio_background; }
        }

        protected List<string> _preload_audio_content;
        public virtual List<string> PRELOAD_AUDIO_CONTENT
        {
            get { return _preload_audio_content; }
        }

        protected List<string> _preload_audio_effect;
        public virtual List<string> PRELOAD_AUDIO_EFFECT
        {
            get { return _preload_audio_effect; }
        }

        protected List<string> _preload_audio_master;
        public virtual List<string> PRELOAD_AUDIO_MASTER
        {
            get { return _preload_audio_master; }
        }

        protected List<string> _preload_audio_rollover;
        public virtual List<string> PRELOAD_AUDIO_ROLLOVER
        {
            get { return _preload_audio_rollover; }
        }

        protected List<string> _preload_audio_video;
        public virtual List<string> PRELOAD_AUDIO_VIDEO
        {
            get { return _preload_audio_video; }
        }

        /// <summary>
        /// This runs before any subclass constructor body, yet the virtual properties it reads
        /// already dispatch to subclass overrides; an override that depends on a field set in the
        /// subclass constructor would see that field's default value here.
        /// </summary>
        protected StoreConstants()
        {
            //background;
            _preload_audio_background = new List<string>();
            // The lists store the strings as they are read at this point; a value an override
            // returns differently later does not update them.
            _preload_audio_background.Add(AUDIO_ASSET_BACKGOUND);

            //content;
            _preload_audio_content = new List<string>();
            // AUDIO_ASSET_BUY_NOW is not in this group; it is listed under rollover.
            _preload_audio_content.Add(AUDIO_VO_YOU_ALREADY_HAVE_ONE);
            _preload_audio_content.Add(AUDIO_ASSET_BUY_MULTIPLE_ITEMS);
            _preload_audio_content.Add(AUDIO_ASSET_BUY_SINGLE_ITEM);
            _preload_audio_content.Add(AUDIO_ASSET_BUY_SINGLE_ITEM_ALREADY_OWN);

            //effect;
            _preload_audio_effect = new List<string>();
            _preload_audio_effect.Add(AUDIO_ASSET_PURCHASE_SUCCESS);
            _preload_audio_effect.Add(AUDIO_ASSET_REMOVE_EFFECT);

            //master;
            _preload_audio_master = new List<string>();

            //rollover;
            _preload_audio_rollover = new List<string>();
            // Rollover holds seven keys; because AUDIO_ASSET_ITEM_OWNED_ACCEPT also returns "yes",
            // PreloadAudioRolloverCheck is true for it too unless one of the two is overridden.
            _preload_audio_rollover.Add(AUDIO_ASSET_NO);
            _preload_audio_rollover.Add(AUDIO_ASSET_YES);
            _preload_audio_rollover.Add(AUDIO_ASSET_BUY_NOW);
            _preload_audio_rollover.Add(AUDIO_ASSET_CONTINUE_SHOPPING);
            _preload_audio_rollover.Add(AUDIO_ASSET_CLOSE);
            _preload_audio_rollover.Add(AUDIO_ASSET_EARN_TICKETS);
            _preload_audio_rollover.Add(AUDIO_ASSET_REMOVE);
            
            //video;
            _preload_audio_video = new List<string>();
        }

        public virtual string MODAL_OWNED_ITEM_TITLE
        {
            get { return "Shopping"; }
        }
        public virtual string MODAL_OWNED_ITEM_MESSAGE_TOP
        {
            get { return "You already have one of these, so you don't need to buy another one."; }
        }
        public virtual string MODAL_OWNED_ITEM_MESSAGE_BOTTOM
        {
            get { return "Would you like to put it on your avatar?"; }
        }

        public virtual string MODAL_CART_PURCHASE_TITLE
        {
            get { return "Confirm Purchase"; }
        }
        public virtual string MODAL_CART_PURCHASE_MESSAGE
        {
            get { return "Do you want to buy these?"; }
        }
        public virtual string MODAL_CART_PURCHASE_TOTAL
        {
            get { return "Total Tickets:"; }
        }
        public virtual string MODAL_CART_PURCHASE_MESSAGE_SINGLE
        {
            get { return "Do you want to buy this?"; }
        }
        public virtual string MODAL_CART_PURCHASE_YES_BUTTON
        {
            get { return "Yes"; }
        }
        public virtual string MODAL_CART_PURCHASE_YES_CHECK_BUTTON
        {
            // Puts a rich-text sprite tag before the label, unlike MODAL_CART_PURCHASE_YES_BUTTON,
            // which is plain text.
            get { return "<sprite=\"yes_icon\" index=0>Yes"; }
        }
        public virtual string MODAL_CART_PURCHASE_NO_BUTTON
        {
            // Has a space after the sprite tag, which the YES_CHECK string lacks.
            get { return "<sprite=\"no_icon\" index=0> No"; }
        }
        public virtual string MODAL_CART_PURCHASE_MESSAGE_ALREADY_OWN
        {
            get { return "You already have one of these.\nAre you sure you want to buy another?"; }
        }

        public virtual string MODAL_PURCHASE_COMPLETE_TITLE
        {
            get { return "Purchase Complete"; }
        }
        public virtual string MODAL_PURCHASE_COMPLETE_MESSAGE_SINGULAR
        {
            get { return "You have purchased 1 new item!"; }
        }
        public virtual string MODAL_PURCHASE_COMPLETE_MESSAGE_PLURAL
        {
            // Holds a {0} placeholder, so string.Format with 3 gives "You have purchased 3 new
            // items!"; a count of 1 has its own singular string.
            get { return "You have purchased {0} new items!"; }
        }
        public virtual string MODAL_PURCHASE_COMPLETE_CONTINUE_SHOPPING
        {
            get { return "Continue Shopping"; }
        }
        public virtual string MODAL_PURCHASE_COMPLETE_GO_TO
        {
            get { return "Go to My Avatar"; }
        }
        public virtual string MODAL_PURCHASE_COMPLETE_TOTAL
        {
            get { return "This Outfit:"; }
        }

        public virtual string MODAL_INSUFFICIENT_TICKETS_TITLE
        {
            get { return "Shopping"; }
        }
        public virtual string MODAL_INSUFFICIENT_TICKETS_MESSAGE_SINGULAR_TICKET
        {
            get { return "You need <color=red>1</color> more ticket to buy this."; }
        }
        public virtual string MODAL_INSUFFICIENT_TICKETS_MESSAGE_MULTIPLE_TICKETS
        {
            // {0} falls inside the red color tags, so formatting with 5 gives "You need
            // <color=red>5</color> more tickets to buy this."; a shortfall of 1 has its own
            // singular string.
            get { return "You need <color=red>{0}</color> more tickets to buy this."; }
        }
        public virtual string MODAL_INSUFFICIENT_TICKETS_CLOSE
        {
            get { return "Close"; }
        }
        public virtual string MODAL_INSUFFICIENT_TICKETS_EARN_TICKETS
        {
            get { return "Earn Tickets"; }
        }
        public virtual string MODAL_INSUFFICIENT_TICKETS_TOTAL
        {
            get { return "This Outfit:"; }
        }
        public virtual string MODAL_ITEM_OWNED_ACCEPT_TEXT
        {
            get { return "<sprite=\"yes_icon\" index=0> Yes"; }
        }
        public virtual string MODAL_ITEM_OWNED_CANCEL_TEXT
        {
            get { return "<sprite=\"no_icon\" index=0> No"; }
        }

        /// <summary>
        /// Returns the same key as AUDIO_ASSET_YES but is a separate property, so each can be
        /// overridden alone; the constructor reads none of these three properties, so they are in
        /// no preload group.
        /// </summary>
        public virtual string AUDIO_ASSET_ITEM_OWNED_ACCEPT
        {
            get { return "yes"; }
        }
        public virtual string AUDIO_ASSET_ITEM_OWNED_CANCEL
        {
            get { return "no"; }
        }
        public virtual string AUDIO_ASSET_PURCHASE_COMPLETE_GO_TO
        {
            get { return "go_to"; }
        }

        public virtual string SCROLLER_ROW_PREFAB
        {
            get { return ""; }
        }

        /// <summary>
        /// Fixed at 4 here; a subclass can return a different count.
        /// </summary>
        public virtual int ITEMS_PER_ROW
        {
            get { return 4;}
        }

        /// <summary>
        /// List.Contains needs an exact, case-sensitive match: "background" gives true and
        /// "Background" gives false.
        /// </summary>
        public bool PreloadAudioBackgroundCheck(string key)
        {
            return _preload_audio_background.Contains(key);
        }

        public bool PreloadAudioContentCheck(string key)
        {
            return _preload_audio_content.Contains(key);
        }

        public bool PreloadAudioEffectCheck(string key)
        {
            return _preload_audio_effect.Contains(key);
        }

        /// <summary>
        /// The master and video lists start empty, so this check and PreloadAudioVideoCheck return
        /// false for every key unless a subclass adds entries.
        /// </summary>
        public bool PreloadAudioMasterCheck(string key)
        {
            return _preload_audio_master.Contains(key);
        }

        public bool PreloadAudioRolloverCheck(string key)
        {
            return _preload_audio_rollover.Contains(key);
        }

        public bool PreloadAudioVideoCheck(string key)
        {
            return _preload_audio_video.Contains(key);
        }

        /// <summary>
        /// Whatever AUDIO_PREFIX returns is joined to the name with an underscore; a subclass
        /// returning "store" makes AudioId("yes") give "store_yes".
        /// </summary>
        public string AudioId(string audioName)
        {
            return AUDIO_PREFIX + "_" + audioName;
        }

        /// <summary>
        /// All six lists become null, so any Check method called after this throws
        /// NullReferenceException, and the PRELOAD properties return null.
        /// </summary>
        public virtual void CleanUp()
        {
            _preload_audio_background = null;
            _preload_audio_content = null;
            _preload_audio_effect = null;
            _preload_audio_master = null;
            _preload_audio_rollover = null;
            _preload_audio_video = null;
        }
    }
}
