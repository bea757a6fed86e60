/*
 * Store-wide constants: endpoint, assets and platform store keys, six preload audio key lists,
 * audio asset names, modal text keys, a scroller row prefab name and an items-per-row count. Each
 * PRELOAD_AUDIO_* list has a method of the same group name, Preload…Check, that takes a key.
 * AudioId takes an audio name and returns a string. Every property here is get-only, so callers
 * can read the values through this interface but not replace them.
 */
using System.Collections.Generic;

namespace CYDAVIK.Store.Interface
{
    public interface IStoreConstants
    {
        string ENDPOINT_KEY { get; }

        string ASSETS_KEY { get; }

        string PLATFORM_STORE { get; }

        /// <summary>
        /// Preload lists, one per audio group: background, content, effect, master, rollover and
        /// video. Each has a matching check method below.
        /// </summary>
        List< string > PRELOAD_AUDIO_BACKGROUND { get; }

        List< string > PRELOAD_AUDIO_CONTENT { get; }

        List< string > PRELOAD_AUDIO_EFFECT { get; }

        List< string > PRELOAD_AUDIO_MASTER { get; }

        List< string > PRELOAD_AUDIO_ROLLOVER { get; }

        List< string > PRELOAD_AUDIO_VIDEO { get; }

        //Audio key constants
        string AUDIO_PREFIX { get; }
        /// <summary>
        /// Each returns a string naming one audio asset; more asset names follow after the modal
        /// keys.
        /// </summary>
        string AUDIO_ASSET_BACKGOUND { get; }
        string AUDIO_ASSET_NO { get; }
        string AUDIO_ASSET_YES { get; }
        string AUDIO_ASSET_BUY_NOW { get; }
        string AUDIO_ASSET_BUY_MULTIPLE_ITEMS { get; }
        string AUDIO_ASSET_BUY_SINGLE_ITEM { get; }
        string AUDIO_ASSET_BUY_SINGLE_ITEM_ALREADY_OWN { get; }
        string AUDIO_ASSET_CONTINUE_SHOPPING { get; }
        string AUDIO_ASSET_PURCHASE_SUCCESS { get; }
        string AUDIO_ASSET_EARN_TICKETS { get; }
        string AUDIO_ASSET_CLOSE { get; }
        string AUDIO_ASSET_REMOVE_EFFECT { get; }
        string AUDIO_ASSET_REMOVE { get; }

       
        //
        // Methods
        //

        /// <summary>
        /// Audio
        /// </summary>
        bool PreloadAudioBackgroundCheck( string key );

        /// <summary>
        /// Same pattern as PreloadAudioBackgroundCheck: one method per preload group, each taking a
        /// single key string and returning a bool.
        /// </summary>
        bool PreloadAudioContentCheck( string key );

        bool PreloadAudioEffectCheck( string key );

        bool PreloadAudioMasterCheck( string key );

        bool PreloadAudioRolloverCheck( string key );

        bool PreloadAudioVideoCheck( string key );

        /// <summary>
        /// Takes an audio name and returns a string. Unlike the fixed audio asset properties, it is
        /// a method and can depend on its argument.
        /// </summary>
        string AudioId( string audioName );

        /// <summary>
        /// KEYS-MESSAGES MODAL
        /// </summary>
        string AUDIO_VO_YOU_ALREADY_HAVE_ONE { get; }
        /// <summary>
        /// Title, message and button text keys for the owned-item, cart purchase, purchase complete
        /// and insufficient tickets dialogs. Singular and plural wording use separate keys, as do
        /// the single-item and already-own cart messages.
        /// </summary>
        string MODAL_OWNED_ITEM_TITLE { get; }
        string MODAL_OWNED_ITEM_MESSAGE_TOP { get; }
        string MODAL_OWNED_ITEM_MESSAGE_BOTTOM { get; }
        string MODAL_CART_PURCHASE_TITLE { get; }
        string MODAL_CART_PURCHASE_MESSAGE { get; }
        string MODAL_CART_PURCHASE_TOTAL { get; }
        string MODAL_CART_PURCHASE_MESSAGE_SINGLE { get; }
        string MODAL_CART_PURCHASE_YES_BUTTON { get; }
        string MODAL_CART_PURCHASE_YES_CHECK_BUTTON { get; }
        string MODAL_CART_PURCHASE_NO_BUTTON { get; }
        string MODAL_CART_PURCHASE_MESSAGE_ALREADY_OWN { get; }
        string MODAL_PURCHASE_COMPLETE_TITLE { get; }
        string MODAL_PURCHASE_COMPLETE_MESSAGE_SINGULAR { get; }
        string MODAL_PURCHASE_COMPLETE_MESSAGE_PLURAL { get; }
        string MODAL_PURCHASE_COMPLETE_CONTINUE_SHOPPING { get; }
        string MODAL_PURCHASE_COMPLETE_GO_TO { get; }
        string MODAL_PURCHASE_COMPLETE_TOTAL { get; }
        string MODAL_INSUFFICIENT_TICKETS_TITLE { get; }
        string MODAL_INSUFFICIENT_TICKETS_MESSAGE_SINGULAR_TICKET { get; }
        string MODAL_INSUFFICIENT_TICKETS_MESSAGE_MULTIPLE_TICKETS { get; }
        string MODAL_INSUFFICIENT_TICKETS_CLOSE { get; }
        string MODAL_INSUFFICIENT_TICKETS_EARN_TICKETS { get; }
        string MODAL_INSUFFICIENT_TICKETS_TOTAL { get; }
        string MODAL_ITEM_OWNED_ACCEPT_TEXT { get; }
        string MODAL_ITEM_OWNED_CANCEL_TEXT { get; }

        /// <summary>
        /// More audio asset names, for the owned-item modal buttons and the purchase-complete go-to
        /// action.
        /// </summary>
        string AUDIO_ASSET_ITEM_OWNED_ACCEPT { get; }
        string AUDIO_ASSET_ITEM_OWNED_CANCEL { get; }
        string AUDIO_ASSET_PURCHASE_COMPLETE_GO_TO { get; }
        /// <summary>
        /// Name of the prefab used for scroller rows. ITEMS_PER_ROW below is the only integer
        /// constant in this interface.
        /// </summary>
        string SCROLLER_ROW_PREFAB { get; }

        int ITEMS_PER_ROW { get; }
        void CleanUp();
    }

}
