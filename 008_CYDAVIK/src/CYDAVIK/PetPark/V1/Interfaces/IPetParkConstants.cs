/*
 * Declares the read-only values a Pet Park implementation must supply. These include string keys
 * for endpoints, assets and the store, audio and sound effect names, and interaction types in
 * game, analytics and API forms. It also covers mood and expression names, a fade time, bubble
 * pitch settings and six lists of audio keys to preload. Each preload list is paired with a check
 * method that takes a key, and AudioId maps an audio name to a string.
 */
using System.Collections.Generic;

namespace CYDAVIK.PetPark.V1.Interfaces
{
    /// <summary>
    /// Contract for any constants which need to be defined or exist in the system.  A large collection of grandfathered
    /// constants.
    /// </summary>
    public interface IPetParkConstants
    {
        string ENDPOINT_KEY { get; }
        string ASSETS_KEY { get; }

        string PLATFORM_STORE { get; }

        string AREA_KEY { get; }

        // Audio String #'s
        string AUDIO_PREFIX { get; }
        /// <summary>
        /// Audio keys for the pet, the background and each prompt; only their string values reach
        /// callers.
        /// </summary>
        string AUDIO_PET_PREFIX { get; }
        string AUDIO_ASSET_BACKGOUND { get; }
        string AUDIO_FIRST_PET_WELCOME { get; }
        string AUDIO_FIRST_PET_ADOPT { get; }
        string AUDIO_MODAL_CANCEL { get; }
        string AUDIO_PLAY_MORE_ACTIVITIES { get; }
        string AUDIO_PET_EARNED_BADGE { get; }
        string AUDIO_PET_LEARN_CELEBRATION { get; }
        string AUDIO_MORE_PETS { get; }
        string AUDIO_BUY_PETS { get; }
        
        // Audio SFX
        string SFX_BUBBLES { get; }
        string SFX_HOSE { get; }
        string SFX_FOOD { get; }

        // Interactions
        string INTERACTION_TYPE_FEED { get; }
        /// <summary>
        /// The game names seven interaction types; the analytics and API groups below each cover
        /// fewer.
        /// </summary>
        string INTERACTION_TYPE_WATER { get; }
        string INTERACTION_TYPE_WASH { get; }
        string INTERACTION_TYPE_PLAY { get; }
        string INTERACTION_TYPE_LEARN { get; }
        string INTERACTION_TYPE_PETTING { get; }
        string INTERACTION_TYPE_CELEBRATE { get; }
        
        // Analytics Interaction String #'s
        string ANALYTICS_ACTION_TYPE_FEED { get; }
        /// <summary>
        /// Analytics has names for six of the seven interaction types above; there is no analytics
        /// entry for celebrate.
        /// </summary>
        string ANALYTICS_ACTION_TYPE_WATER { get; }
        string ANALYTICS_ACTION_TYPE_WASH { get; }
        string ANALYTICS_ACTION_TYPE_PLAY { get; }
        string ANALYTICS_ACTION_TYPE_LEARN { get; }
        string ANALYTICS_ACTION_TYPE_PETTING { get; }
        
        // API
        string API_INTERACTION_TYPE_FEED { get; }
        /// <summary>
        /// Only feed, water, wash, play and learn have API forms; petting and celebrate appear
        /// among the general action types below.
        /// </summary>
        string API_INTERACTION_TYPE_WATER { get; }
        string API_INTERACTION_TYPE_WASH { get; }
        string API_INTERACTION_TYPE_PLAY { get; }
        string API_INTERACTION_TYPE_LEARN { get; }
        
        string GENERAL_ACTION_TYPE_PETTING { get; }
        string GENERAL_ACTION_TYPE_SATISFIED { get; }
        string GENERAL_ACTION_TYPE_BOWL { get; }
        string GENERAL_ACTION_TYPE_CELEBRATE { get; }
        string GENERAL_ACTION_TYPE_HEARTS { get; }
        
        float UI_FADE_TIME { get; }
        
        string API_INTERACTION_ICON_KEY { get; }
        string API_INTERACTION_CURSOR_KEY { get; }
        
        // Interaction Results
        string API_MOOD_HAPPY { get; }
        /// <summary>
        /// API moods have three values, while the expressions below have four, adding meh.
        /// </summary>
        string API_MOOD_NEUTRAL { get; }
        string API_MOOD_SAD { get; }
        
        // Bubble Sound
        float BUBBLE_LOWEST_PITCH { get; }
        /// <summary>
        /// Declared together with BUBBLE_LOWEST_PITCH; the contract fixes only the types, float,
        /// float and int.
        /// </summary>
        float BUBBLE_PITCH_INCREMENT { get; }
        int BUBBLE_PITCHES_TOTAL { get; }

        // Animation String #'s
        string ANIMATION_EXPRESSION_HAPPY { get; }
        string ANIMATION_EXPRESSION_NEUTRAL { get; }
        string ANIMATION_EXPRESSION_MEH { get; }
        string ANIMATION_EXPRESSION_SAD { get; }
       
        // API string #'s
        string API_EXPRESSION_HAPPY { get; }
        /// <summary>
        /// These mirror the four animation expressions one for one: happy, neutral, meh and sad.
        /// </summary>
        string API_EXPRESSION_NEUTRAL { get; }
        string API_EXPRESSION_MEH { get; }
        string API_EXPRESSION_SAD { get; }

        /// <summary>
        /// A List keeps its entries in order, which a priority ranking relies on.
        /// </summary>
        List<string> API_INTERACTION_TYPE_PRIORITY_LIST { get; }

        /// <summary>
        /// Six preload lists, one per audio category: background, content, effect, master, rollover
        /// and video.
        /// </summary>
        List<string> PRELOAD_AUDIO_BACKGROUND { get; }
        List<string> PRELOAD_AUDIO_CONTENT { get; }
        List<string> PRELOAD_AUDIO_EFFECT { get; }
        List<string> PRELOAD_AUDIO_MASTER { get; }
        List<string> PRELOAD_AUDIO_ROLLOVER { get; }
        List<string> PRELOAD_AUDIO_VIDEO { get; }

        /// <summary>
        /// Each check takes a key and returns a bool, and they pair one to one with the six lists
        /// above.
        /// </summary>
        bool PreloadAudioBackgroundCheck(string key);
        bool PreloadAudioContentCheck(string key);
        bool PreloadAudioEffectCheck(string key);
        bool PreloadAudioMasterCheck(string key);
        bool PreloadAudioRolloverCheck(string key);
        bool PreloadAudioVideoCheck(string key);
        /// <summary>
        /// Turns an audio name into a string id; the format is left to the implementation.
        /// </summary>
        string AudioId(string audioName);
        
        void CleanUp();
    }
}
