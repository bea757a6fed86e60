/*
 * Deserialization targets for the pet park info response, built by Newtonsoft through JsonProperty
 * attributes on constructor parameters, private setters and private fields, so other code can only
 * read them. Nested objects are held in concrete types for the deserializer and exposed through
 * interface-typed getters. Constructors that receive concrete-valued dictionaries copy them into
 * interface-valued ones. Several classes offer Copy methods that build detached instances.
 * BadgeInfo derives an ascending level order from its thresholds and answers next, previous and
 * level-up questions from it.
 */
using CYDAVIK.PetPark.V1.Interfaces;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace CYDAVIK.PetPark.V1.Payloads
{
    [Serializable]
    public class PetParkGetInfoPayload : Payload, IPetParkGetInfoPayload
    {
        /// <summary>
        /// Two parameters are read through ObjectOrEmptyArrayConverter instead of default
        /// conversion; a missing key leaves its parameter at its default, null for objects and
        /// false for the flag.
        /// </summary>
        [JsonConstructor]
        public PetParkGetInfoPayload ([JsonProperty("active_pet")] PetInfoPayload activePet,
            [JsonProperty("interaction_info"), JsonConverter(typeof(ObjectOrEmptyArrayConverter<InteractionInfoPayload>))] InteractionInfoPayload interactionInfo,
            [JsonProperty("did_learn_interaction")] bool didLearnInteraction,
            [JsonProperty("badge_info")] BadgeInfo badgeInfo,
            [JsonProperty("next_activity_info"), JsonConverter(typeof(ObjectOrEmptyArrayConverter<NextActivityInfo>))] NextActivityInfo nextActivityInfo) 
        {
            ActivePet = activePet;
            InteractionInfo = interactionInfo;
            DidLearnInteraction = didLearnInteraction;
            BadgeInfo = badgeInfo;
            NextActivityInfo = nextActivityInfo;
        }
        public IPetInfoPayload ActivePet { get; private set; }
        public IInteractionInfoPayload InteractionInfo { get; private set; }
        public bool DidLearnInteraction { get; private set; }
        public IBadgeInfo BadgeInfo { get; private set; }
        public INextActivityInfo NextActivityInfo { get; private set; }
    }

    /// <summary>
    /// One pet as sent by the server, also reused by the interaction-complete and owned-pets
    /// payloads; mood, badge and animation data sit in private concrete fields and are read through
    /// interface getters.
    /// </summary>
    public class PetInfoPayload : IPetInfoPayload
    {
        [JsonProperty("sku")]
        public long Sku { get; private set; }
        
        [JsonProperty("store_image")]
        public string StoreImage { get; private set; }

        [JsonProperty("mood_info")]
        private MoodInfo _moodInfo;
        public IMoodInfo MoodInfo { get { return _moodInfo; } }

        [JsonProperty("image")]
        public string Image { get; private set; }

        [JsonProperty("sound")]
        public string Sound { get; private set; }

        [JsonProperty("badge_info")]
        private PetBadgeInfo _badgeInfo;
        public IPetBadgeInfo BadgeInfo { get { return _badgeInfo; } }

        [JsonProperty("animation_info")]
        private AnimationInfo _animationInfo; 
        public IAnimationInfo AnimationInfo { get { return _animationInfo; } }

        [JsonProperty("given_name")]
        public string GivenName { get; private set; }

        [JsonProperty("pet_id")] 
        public long PetId { get; private set; }
    }

    public class MoodInfo : IMoodInfo
    {
        /// <summary>
        /// Read through ObjectOrEmptyArrayConverter; keys and values stay plain strings as
        /// received.
        /// </summary>
        [JsonProperty("interaction_moods"), JsonConverter(typeof(ObjectOrEmptyArrayConverter<Dictionary<string,string>>))]
        public Dictionary<string, string> InteractionMoods { get; private set; }
        
        [JsonProperty("expression")]
        public string Expression { get; private set; }
        
        [JsonProperty("overall_mood")]
        public string OverallMood { get; private set; }

        [JsonProperty("heart_meter_value")]
        public int HearMeterValue { get; private set; }
    }

    public class PetBadgeInfo : IPetBadgeInfo
    {
        [JsonProperty("level")]
        public string Level { get; private set; }
        
        [JsonProperty("activity_count")]
        public int ActivityCount { get; private set; }

        /// <summary>
        /// New instance with the same level and count; the initializer can use the private setters
        /// because it runs inside the class.
        /// </summary>
        public IPetBadgeInfo Copy()
        {
            return new PetBadgeInfo {Level = Level, ActivityCount = ActivityCount};
        }
    }

    public class AnimationInfo : IAnimationInfo
    {
        [JsonProperty("texture")]
        public string Texture { get; private set; }

        [JsonProperty("atlas")]
        public string Atlas { get; private set; }

        [JsonProperty("skeleton")]
        public string Skeleton { get; private set; }

        [JsonProperty("type")]
        public string Type { get; private set; }
        /// <summary>
        /// New instance whose four strings are separate copies made with string.Copy, sharing no
        /// string references with this one.
        /// </summary>
        public IAnimationInfo Copy()
        {
            return new AnimationInfo
            {
                Texture = string.Copy(Texture),
                Atlas = string.Copy(Atlas),
                Skeleton = string.Copy(Skeleton),
                Type = string.Copy(Type)
            };
        }
    }

    public class InteractionInfoPayload : IInteractionInfoPayload
    {
        /// <summary>
        /// Re-adds each pair into an interface-valued dictionary, because Dictionary&lt;string,
        /// InteractionInfoData&gt; cannot be assigned to Dictionary&lt;string,
        /// IInteractionInfoData&gt;; a null argument leaves Interactions empty rather than null.
        /// </summary>
        [JsonConstructor]
        public InteractionInfoPayload([JsonProperty("interactions")] Dictionary<string, InteractionInfoData> interactions)
        {
            Interactions = new Dictionary<string, IInteractionInfoData>();
            if (interactions != null)
            {
                foreach (var kvp in interactions)
                {
                   Interactions.Add(kvp.Key, kvp.Value); 
                }
                // The argument is emptied after copying, while its value objects stay referenced
                // from Interactions.
                interactions.Clear();
            }
        }
        public Dictionary<string, IInteractionInfoData> Interactions { get; private set; } 

        [JsonProperty("audio")] 
        public Dictionary<string, string> CommonAudio { get; private set; }

        [JsonProperty("interaction_types")] 
        public string[] InteractionTypes { get; private set; }
    }

    public class InteractionInfoData : IInteractionInfoData
    {
        /// <summary>
        /// Held as concrete types so the deserializer can create them, read through the Cursor and
        /// EventAudio getters.
        /// </summary>
        [JsonProperty("cursor")]
        private InteractionCursorData _cursor;
        
        [JsonProperty("icon")]
        public string Icon { get; private set; }
        
        [JsonProperty("rollover")]
        public string Rollover { get; private set; }

        public IInteractionCursorData Cursor { get { return _cursor; } }

        [JsonProperty("particle")] 
        public string Particle { get; private set; }

        [JsonProperty("spine_event_audio")]
        private AnimationEventAudio _eventAudio;
        public IAnimationEventAudio EventAudio { get { return _eventAudio; } }
    }

    public class InteractionCursorData : IInteractionCursorData
    {
        [JsonProperty("default")]
        public string DefaultImage { get; private set; }
        
        [JsonProperty("front")]
        public string FrontImage { get; private set; }
        
        [JsonProperty("back")]
        public string BackImage { get; private set; }
    }

    public class AnimationEventAudio : IAnimationEventAudio
    {
        [JsonProperty("consumeSound")]
        public Dictionary<string, string> ConsumeSounds { get; private set; }
    }

    public class NextActivityInfo : INextActivityInfo
    {
        [JsonConstructor]
        public NextActivityInfo(){}

        /// <summary>
        /// Copy constructor duplicating each of the six strings; a null source leaves every
        /// property null.
        /// </summary>
        public NextActivityInfo(INextActivityInfo sourceInfo)
        {
            if (sourceInfo != null)
            {
                Url = string.Copy(sourceInfo.Url);
                Icon = string.Copy(sourceInfo.Icon);
                IconText = string.Copy(sourceInfo.IconText);
                Sound = string.Copy(sourceInfo.Sound);
                PathId = string.Copy(sourceInfo.PathId);
                LessonId = string.Copy(sourceInfo.LessonId);
            }
        }
        
        [JsonProperty("url")]
        public string Url { get; private set; }
        
        [JsonProperty("icon")]
        public string Icon { get; private set; }
        
        [JsonProperty("icon_text")]
        public string IconText { get; private set; }
        
        [JsonProperty("sound")]
        public string Sound { get; private set; }
        
        [JsonProperty("path_id")]
        public string PathId { get; private set; }
        
        [JsonProperty("lesson_id")]
        public string LessonId { get; private set; }

        public INextActivityInfo Copy()
        {
            return new NextActivityInfo(this);
        }
    }

    /// <summary>
    /// Both constructors end with GenerateOrderedLevels, which NextLevel and PreviousLevel depend
    /// on.
    /// </summary>
    public class BadgeInfo : IBadgeInfo
    {
        private List<string> _orderedLevels;

        /// <summary>
        /// Copies level_info into an interface-valued dictionary and clears the argument;
        /// LevelThresholds keeps the deserialized dictionary itself, and Audio is filled through
        /// its own JsonProperty.
        /// </summary>
        [JsonConstructor]
        public BadgeInfo([JsonProperty("level_info")] Dictionary<string, BadgeLevelInfo> levelInfo,
            [JsonProperty("level_thresholds")] Dictionary<string, int> levelThresholds)
        {
            LevelThresholds = levelThresholds;
            LevelInfo = new Dictionary<string, IBadgeLevelInfo>();
            foreach (var kvp in levelInfo)
            {
                LevelInfo.Add(kvp.Key, kvp.Value);
            }
            levelInfo.Clear();
            GenerateOrderedLevels();
        }

        /// <summary>
        /// The three dictionaries are new instances with the same entries, so key changes on the
        /// copy leave the source alone, while the IBadgeLevelInfo values are shared references.
        /// </summary>
        public BadgeInfo(IBadgeInfo sourceInfo)
        {
            LevelInfo = new Dictionary<string, IBadgeLevelInfo>(sourceInfo.LevelInfo);
            LevelThresholds = new Dictionary<string, int>(sourceInfo.LevelThresholds);
            Audio = new Dictionary<string, string>(sourceInfo.Audio);
            GenerateOrderedLevels();
        }

        public Dictionary<string, IBadgeLevelInfo> LevelInfo { get; private set; } 

        public Dictionary<string, int> LevelThresholds { get; private set; }

        [JsonProperty("audio")]
        public Dictionary<string, string> Audio { get; private set; }

        /// <summary>
        /// Sorts threshold keys lowest first, e.g. {gold:10, bronze:0, silver:5} gives [bronze,
        /// silver, gold]; List.Sort is unstable, so equal thresholds may come out in either order.
        /// </summary>
        private void GenerateOrderedLevels()
        {
            var orderedLevels = new List<string>(LevelThresholds.Keys);
            orderedLevels.Sort((x, y) => LevelThresholds[x].CompareTo(LevelThresholds[y]));
            _orderedLevels = orderedLevels;
        }

        /// <summary>
        /// With [bronze, silver, gold]: silver gives gold, gold stays gold, and an unknown level
        /// (IndexOf -1, plus one is 0) gives bronze.
        /// </summary>
        public string NextLevel(string currentLevel)
        {
            var currentIndex = _orderedLevels.IndexOf(currentLevel);
            var nextIndex = Mathf.Clamp(currentIndex + 1, 0, _orderedLevels.Count - 1);
            return _orderedLevels[nextIndex];
        }
        
        /// <summary>
        /// Silver gives bronze, bronze stays bronze, and an unknown level (-1 minus 1 = -2, clamped
        /// to 0) also gives bronze.
        /// </summary>
        public string PreviousLevel(string currentLevel)
        {
            var currentIndex = _orderedLevels.IndexOf(currentLevel);
            var nextIndex = Mathf.Clamp(currentIndex - 1, 0, _orderedLevels.Count - 1);
            return _orderedLevels[nextIndex];
        }

        /// <summary>
        /// True when the count before this activity was below the current level's threshold, so
        /// this activity reached it; with silver at 5, activityCount 5 gives 4 &lt; 5, true, and 6
        /// gives 5 &lt; 5, false. An unknown currentLevel throws KeyNotFoundException.
        /// </summary>
        public bool DidLevelUp(string currentLevel, int activityCount)
        {
            var previousCount = activityCount - 1;
            var currentLowerLimit = LevelThresholds[currentLevel];
            return previousCount < currentLowerLimit;
        }

        /// <summary>
        /// The copy gets its own ordered level list from the copy constructor.
        /// </summary>
        public IBadgeInfo Copy()
        {
            return new BadgeInfo(this);
        }
    }

    public class BadgeLevelInfo : IBadgeLevelInfo
    {
        [JsonProperty("level")]
        public string Level { get; private set; }
        
        [JsonProperty("level_name")]
        public string LevelDisplayName { get; private set; }
        
        [JsonProperty("audio")]
        public string Audio { get; private set; }
    }
}
