/*
 * Supplies the string keys, numeric tuning values and audio preload lists that Pet Park code
 * shares through IPetParkConstants. The constructor builds an interaction priority list and six
 * audio preload lists from the property getters. Because the audio names are virtual, a subclass
 * that overrides a name also changes the list entry that uses it. The Preload...Check methods test
 * whether a short name is in a list, and AudioId turns a short name into a full id. CleanUp nulls
 * the audio lists but keeps the priority list, so after it the preload properties return null and
 * any Check call throws NullReferenceException.
 */
using CYDAVIK.PetPark.V1.Interfaces;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.PetPark.V1
{
    public class PetParkConstants : IPetParkConstants
    {
        /// <summary>
        /// Interaction types in priority order, built from the API_ keys. It is exposed as
        /// API_INTERACTION_TYPE_PRIORITY_LIST and, unlike the audio lists, survives CleanUp.
        /// </summary>
        protected List<string> _interactionPriorityList;

        /// <summary>
        /// Each of the six audio lists holds short names without AUDIO_PREFIX, such as "background"
        /// rather than "pet_park_background", and each is set to null by CleanUp.
        /// </summary>
        protected List<string> _preload_audio_background;

        protected List<string> _preload_audio_content;

        protected List<string> _preload_audio_effect;

        protected List<string> _preload_audio_master;

        protected List<string> _preload_audio_rollover;

        protected List<string> _preload_audio_video;

        /// <summary>
        /// Only derived types can call this constructor directly. The getters it reads are virtual,
        /// and C# dispatches them to the most-derived override even inside a base constructor, so
        /// an override of AUDIO_MORE_PETS already changes the content list built here.
        /// </summary>
        protected PetParkConstants()
        {
            //granular string constants allow easier unit testing and reuse
            _interactionPriorityList = new List<string>
            {
                API_INTERACTION_TYPE_FEED,
                API_INTERACTION_TYPE_WATER,
                API_INTERACTION_TYPE_WASH,
                API_INTERACTION_TYPE_PLAY,
                API_INTERACTION_TYPE_LEARN
            };

            _preload_audio_background = new List<string>()
            {
                AUDIO_ASSET_BACKGOUND,
            };

            _preload_audio_content = new List<string>()
            {
                AUDIO_FIRST_PET_WELCOME,
                AUDIO_PET_EARNED_BADGE,
                AUDIO_PET_LEARN_CELEBRATION,
                AUDIO_MORE_PETS
            };

            // This list is empty, so PreloadAudioEffectCheck returns false for every key.
            _preload_audio_effect = new List<string>()
            {
                //no effects are currently played in this version of petpark
            };

            // The master and video lists are empty as well, so their Check methods also always
            // return false.
            _preload_audio_master = new List<string>();

            _preload_audio_rollover = new List<string>()
            {
                AUDIO_FIRST_PET_ADOPT,
                AUDIO_MODAL_CANCEL,
                AUDIO_PLAY_MORE_ACTIVITIES,
                AUDIO_BUY_PETS
            };

            _preload_audio_video = new List<string>();
        }

        public virtual string ENDPOINT_KEY { get { return "petpark"; } }
        public virtual string ASSETS_KEY { get { return "pet_park"; } }

        public virtual string PLATFORM_STORE { get { return "PET_PARK"; } }
        public virtual string AREA_KEY { get { return "petpark"; } }

        /// <summary>
        /// AudioId joins this prefix to a short name with "_"; the trailing comments show the ids
        /// that result.
        /// </summary>
        public virtual string AUDIO_PREFIX { get { return "pet_park"; } } // "pet_park_audioname"
        /// <summary>
        /// AudioId never adds this prefix; any caller that wants it must concatenate it separately.
        /// </summary>
        public virtual string AUDIO_PET_PREFIX { get { return "current_pet_"; } } //"pet_park_current_pet_audio"
        public virtual string AUDIO_ASSET_BACKGOUND { get { return "background"; } } //"pet_park_background"


        public virtual string AUDIO_FIRST_PET_WELCOME { get { return "welcome_to_pet_park"; } } //"pet_park_welcome_to_pet_park"
        public virtual string AUDIO_FIRST_PET_ADOPT { get { return "adopt"; } } //"pet_park_adopt"
        public virtual string AUDIO_MODAL_CANCEL { get { return "cancel"; } } //"pet_park_cancel"
        public virtual string AUDIO_PLAY_MORE_ACTIVITIES { get { return "play_more_activities"; } } //"pet_park_play_more_activities"
        public virtual string AUDIO_PET_EARNED_BADGE { get { return "pet_earned_new_badge"; } } //"pet_park_pet_earned_new_badge"
        public virtual string AUDIO_PET_LEARN_CELEBRATION { get { return "pet_learn_celebration"; } } //"pet_park_pet_learn_celebration"
        public virtual string AUDIO_MORE_PETS { get { return "more"; } } //"pet_park_more"
        public virtual string AUDIO_BUY_PETS { get { return "buy_pets"; } } //"pet_park_buy_pets"

        /// <summary>
        /// These strings also appear unchanged as ANALYTICS_ and API_ keys. They are kept as
        /// separate properties so that each group can change without touching the others.
        /// </summary>
        public string INTERACTION_TYPE_FEED { get { return "eat"; } }   //pet_park_eat.mp3
        public string INTERACTION_TYPE_WATER { get { return "drink"; } } //pet_park_drink.mp3
        public string INTERACTION_TYPE_WASH { get { return "wash"; } } //pet_park_wash.mp3
        public string INTERACTION_TYPE_PLAY { get { return "play"; } } //pet_park_play.mp3
        public string INTERACTION_TYPE_LEARN { get { return "learn"; } } //pet_park_learn.mp3
        public string INTERACTION_TYPE_PETTING { get { return "petting"; } } //pet_park_petting.mp3
        public string INTERACTION_TYPE_CELEBRATE { get { return "celebrate"; } } //pet_park_celebrate.mp3

        //string constants used as REPORTING keys for analytics
        public string ANALYTICS_ACTION_TYPE_FEED { get { return "eat"; } }
        public string ANALYTICS_ACTION_TYPE_WATER { get { return "drink"; } }
        public string ANALYTICS_ACTION_TYPE_WASH { get { return "wash"; } }
        public string ANALYTICS_ACTION_TYPE_PLAY { get { return "play"; } }
        public string ANALYTICS_ACTION_TYPE_LEARN { get { return "learn"; } }
        public string ANALYTICS_ACTION_TYPE_PETTING { get { return "petting"; } }


        //string constants used as API keys for HTTP post data structure during interactions
        public string API_INTERACTION_TYPE_FEED { get { return "eat"; } }
        public string API_INTERACTION_TYPE_WATER { get { return "drink"; } }
        public string API_INTERACTION_TYPE_WASH { get { return "wash"; } }
        public string API_INTERACTION_TYPE_PLAY { get { return "play"; } }
        public string API_INTERACTION_TYPE_LEARN { get { return "learn"; } }

        //string constants for GENERAL actions that are triggered by POPUPS and other non-specific actions
        public string GENERAL_ACTION_TYPE_PETTING { get { return "petting"; } }
        public string GENERAL_ACTION_TYPE_SATISFIED { get { return "satisfied"; } }
        public string GENERAL_ACTION_TYPE_BOWL { get { return "bowl"; } }
        public string GENERAL_ACTION_TYPE_CELEBRATE { get { return "celebrate"; } }
        public string GENERAL_ACTION_TYPE_HEARTS { get { return "hearts"; } }

        public string SFX_BUBBLES { get { return "bubbles"; } }
        public string SFX_HOSE { get { return "hose"; } }
        public string SFX_FOOD { get { return "food"; } }


        public float UI_FADE_TIME { get { return 2f; } }


        public string API_INTERACTION_ICON_KEY { get { return "icon"; } }
        public string API_INTERACTION_CURSOR_KEY { get { return "cursor"; } }

        public string API_MOOD_HAPPY { get { return "happy"; } }
        /// <summary>
        /// The neutral mood has three different spellings in this class: "content" for the API
        /// mood, "neut" for the animation and "neutral" for the API expression. These values are
        /// not interchangeable.
        /// </summary>
        public string API_MOOD_NEUTRAL { get { return "content"; } }
        public string API_MOOD_SAD { get { return "sad"; } }

        /// <summary>
        /// If a caller takes the pitches as lowest + i × increment for i from 0 to 6, they run
        /// 0.25, 0.5, … up to 1.75.
        /// </summary>
        public float BUBBLE_LOWEST_PITCH { get { return 0.25f; } }
        public float BUBBLE_PITCH_INCREMENT { get { return 0.25f; } }
        public int BUBBLE_PITCHES_TOTAL { get { return 7; } }

        //string constants animation triggers on the avatar in relation to mood
        public string ANIMATION_EXPRESSION_HAPPY { get { return "happy"; } }
        /// <summary>
        /// This value is "neut", while API_EXPRESSION_NEUTRAL is "neutral", so mapping between them
        /// needs an explicit lookup and not string reuse.
        /// </summary>
        public string ANIMATION_EXPRESSION_NEUTRAL { get { return "neut"; } }
        public string ANIMATION_EXPRESSION_MEH { get { return "meh"; } }
        public string ANIMATION_EXPRESSION_SAD { get { return "sad"; } }


     
        public string API_EXPRESSION_HAPPY { get { return "happy"; } }
        public string API_EXPRESSION_NEUTRAL { get { return "neutral"; } }
        public string API_EXPRESSION_MEH { get { return "meh"; } }
        public string API_EXPRESSION_SAD { get { return "sad"; } }


        /// <summary>
        /// This returns the shared list instance itself, so any caller that modifies it changes the
        /// priority order for every other user of the singleton.
        /// </summary>
        public List<string> API_INTERACTION_TYPE_PRIORITY_LIST { get { return _interactionPriorityList; } }

        /// <summary>
        /// These return the live lists and return null once CleanUp has run.
        /// </summary>
        public virtual List<string> PRELOAD_AUDIO_BACKGROUND { get { return _preload_audio_background; } }

        public virtual List<string> PRELOAD_AUDIO_CONTENT { get { return _preload_audio_content; } }

        public virtual List<string> PRELOAD_AUDIO_EFFECT { get { return _preload_audio_effect; } }

        public virtual List<string> PRELOAD_AUDIO_MASTER { get { return _preload_audio_master; } }

        public virtual List<string> PRELOAD_AUDIO_ROLLOVER { get { return _preload_audio_rollover; } }

        public virtual List<string> PRELOAD_AUDIO_VIDEO { get { return _preload_audio_video; } }

        /// <summary>
        /// Contains uses ordinal, case-sensitive string equality. The key must be the short name,
        /// so "background" matches but "pet_park_background" does not.
        /// </summary>
        public bool PreloadAudioBackgroundCheck(string key) { return _preload_audio_background.Contains(key); }

        public bool PreloadAudioContentCheck(string key) { return _preload_audio_content.Contains(key); }

        public bool PreloadAudioEffectCheck(string key) { return _preload_audio_effect.Contains(key); }

        public bool PreloadAudioMasterCheck(string key) { return _preload_audio_master.Contains(key); }

        public bool PreloadAudioRolloverCheck(string key) { return _preload_audio_rollover.Contains(key); }

        public bool PreloadAudioVideoCheck(string key) { return _preload_audio_video.Contains(key); }

        /// <summary>
        /// For example, "adopt" gives "pet_park_adopt". A null audioName gives "pet_park_", because
        /// string concatenation treats null as empty.
        /// </summary>
        public string AudioId(string audioName)
        {
            return AUDIO_PREFIX + "_" + audioName;
        }

        /// <summary>
        /// This is run by PetParkContext.CleanUp when the scene is destroyed. It only assigns null,
        /// so calling it twice does no harm, but any Preload...Check call made after it throws.
        /// </summary>
        public virtual void CleanUp()
        {
            //interactions cannot be nulled here as it breaks game logic for interactions

            //clean audio lists
            _preload_audio_background = null;
            _preload_audio_content = null;
            _preload_audio_effect = null;
            _preload_audio_master = null;
            _preload_audio_rollover = null;
            _preload_audio_video = null;
        }
    }
}
