/*
 * Handles the ticket machine's "More" button: on tap it records which subject page should open,
 * picked from the machine's moreType, the market and the user's path level, and then requests
 * navigation to that scene. Awake caches the sound prefix and Level, Start runs Initialize to swap
 * in a custom icon and build the language-specific keys, and ConnectToTM hides the button when the
 * subject page scene is blacklisted. International markets use the keys built by SetKey, while
 * other markets use the fixed constants split at Level 7. The "Basics" type instead runs a
 * landing-page command and sends no navigation request.
 */
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.Classroom.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.Synapse.V1.Classroom;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.Analytics.V1;
using System.Collections.Generic;

namespace CYDAVIK.Core.V1.TicketMachine
{
    public class MoreButtonController : TicketMachineButtonController
    {
        public Sprite[] m_sprites;

        /// <summary>
        /// Each JSON constant is a four-element array passed as the params argument of
        /// SetSubjectPageIdAndParams; the third element is the language slot, which SetKey fills
        /// with the localized language for international markets.
        /// </summary>
        private const string KINDER_JSON = "[\"T-K Classroom\", \"\", \"en\", \"Kindergarten\"]";
        private const string KINDER_LIBRARY_JSON = "[\"T-K Classroom Libraries\", \"\", \"en\", \"\"]";
        private const string FIRST_JSON = "[\"1st & 2nd Grade Classroom\", \"\", \"en\", \"1st Grade\"]";
        private const string FIRST_LIBRARY_JSON = "[\"1st & 2nd Grade Classroom Library\", \"\", \"en\", \"\"]";
        /// <summary>
        /// The ids picked below Level 7 come from this group, paired with KINDER_JSON or
        /// KINDER_LIBRARY_JSON.
        /// </summary>
        private const string READING_ID = "en-tk-re-kind";
        private const string MATH_K_ID = "en-tk-ma-kind";
        private const string WORLD_AROUND_US_ID = "en-tk-wo-kind";
        private const string ART_ID = "en-tk-ar-kind";
        private const string SONGS_ID = "en-tk-mu-pres";
        private const string LIBRARY_ID = "en-tk-li-pres";
        private const string PUZZLES_ID = "en-tk-pu";
        private const string GAMES_ID = "en-tk-ga";
        private const string ALPHABET_ID = "ALPHABET";

        /// <summary>
        /// The ids picked at Level 7 and above come from this group, always paired with
        /// FIRST_LIBRARY_JSON.
        /// </summary>
        private const string READING_AND_WRITING_ID = "en-fi-re-firs";
        private const string MATH_1_ID = "en-fi-ma-firs";
        private const string SCIENCE_AND_HEALTH_ID = "en-fi-sc-firs";
        private const string SOCIAL_STUDIES_ID = "en-fi-so-firs";
        private const string ART_AND_MUSIC_ID = "en-fi-ar-firs";
        private const string LIBRARY_1_ID = "en-fi-li-firs";
        private const string VIDEOS_ID = "en-fi-vi-firs";
        private const string GAMES_AND_PUZZLES_ID = "en-fi-ga-firs";

        /// <summary>
        /// Keys for international markets. The initial values are only defaults, because SetKey
        /// rebuilds all eight of them during Initialize; a native language of "zhs" reproduces
        /// exactly these strings.
        /// </summary>
        private string m_key_KINDER_LIBRARY_JSON_INT = "[\"T-K Classroom Libraries\", \"\", \"zhs\", \"\"]";
        private string m_key_KINDER_LIBRARY_ART_JSON_INT = "[\"T-K Classroom\", \"\", \"zhs\", \"Unique\"]";
        private string m_key_ART_ID_INT = "zhs-tk-ar-uniq";
        private string m_key_SONGS_ID_INT = "zhs-tk-mu";
        private string m_key_PUZZLES_ID_INT = "zhs-tk-pu";
        private string m_key_GAMES_ID_INT = "zhs-tk-ga";
        private string m_key_LIBRARY_ID_INT = "zhs-tk-li";
        private string m_key_ALPHABET_ID_INT = ALPHABET_ID;


		/// <summary>
		/// Scene names for the navigation request. SUBJECT_PAGE_LINK is the default destination and
		/// also the name checked against the blacklist in ConnectToTM.
		/// </summary>
		private const string SUBJECT_PAGE_LINK = "SubjectPageMain";
		private const string MY_LIBRARY_LINK = "LibraryExperience";
        /// <summary>
        /// User path level. MoreClicked treats values below 0 as having no level and uses 7 as the
        /// cut between the two groups of ids.
        /// </summary>
        public int Level { get; set; }

        private void Start()
        {
            Initialize();
        }

        /// <summary>
        /// Runs before Start, so Level is already cached when Initialize or a click reads it.
        /// m_soundId is the prefix that PlaySound extends with the more type.
        /// </summary>
        private void Awake()
        {
            m_soundId = "more";
            Level = UserDataManager.instance.GetUserPathLevel();
        }

        /// <summary>
        /// When m_tmData is still null, as before AttachToTM or a click has set it, the icon step
        /// is skipped and only the keys are built; calling this again later picks up the image.
        /// </summary>
        public void Initialize()
        {
            if (m_tmData != null)
            {
                SetMoreButtonImage(m_tmData.moreImage);
            }
            SetKey();
        }

        /// <summary>
        /// Finds the first Image under the machine's morePuzzles object named "icon" in any letter
        /// case and loads the sprite from Resources at pathToImage. The search stops at that first
        /// match even when the sprite fails to load, which leaves its current sprite in place. A
        /// null or empty path leaves the icon unchanged.
        /// </summary>
        private void SetMoreButtonImage(string pathToImage)
        {
            if (string.IsNullOrEmpty(pathToImage) == false)
            {
                Image[] images = m_ticketMachine.morePuzzles.gameObject.GetComponentsInChildren<Image>();
                foreach (var image in images)
                {
                    if (image.name.ToLower() == "icon")
                    {
                        Sprite imageSprite = Resources.Load<Sprite>(pathToImage);

                        if (imageSprite != null)
                        {
                            image.sprite = imageSprite;
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Asks for the native language once per key and builds each id as language plus suffix.
        /// For example, "zhs" gives "zhs-tk-mu" for songs and puts "zhs" in the third element of
        /// both JSON keys, while the alphabet key stays "ALPHABET" in every language.
        /// </summary>
        private void SetKey()
        {
            m_key_KINDER_LIBRARY_JSON_INT = "[\"T-K Classroom Libraries\", \"\", \"" + MarketAndLanguage.GetLocalizedLanguageNative() + "\", \"\"]";
            m_key_KINDER_LIBRARY_ART_JSON_INT = "[\"T-K Classroom\", \"\", \"" + MarketAndLanguage.GetLocalizedLanguageNative() + "\", \"Unique\"]";
            m_key_ART_ID_INT = MarketAndLanguage.GetLocalizedLanguageNative() + "-tk-ar-uniq";
            m_key_SONGS_ID_INT = MarketAndLanguage.GetLocalizedLanguageNative() + "-tk-mu";
            m_key_PUZZLES_ID_INT = MarketAndLanguage.GetLocalizedLanguageNative() + "-tk-pu";
            m_key_GAMES_ID_INT = MarketAndLanguage.GetLocalizedLanguageNative() + "-tk-ga";
            m_key_LIBRARY_ID_INT = MarketAndLanguage.GetLocalizedLanguageNative() + "-tk-li";
            m_key_ALPHABET_ID_INT = "ALPHABET";
        }

        protected override void OnPointerDidClick()
        {
            // The base call finds the ticket machine again, refreshes m_tmData, reports the tab
            // click and logs analytics, all before MoreClicked reads the machine's data.
            base.OnPointerDidClick();
            MoreClicked();
        }

        protected override void PlaySound()
        {
            // Builds the hold sound id from the "more" prefix and the lowercased more type, so
            // moreType "Songs" plays "moresongs". It reads the type from the machine's current
            // data rather than from m_tmData.
            m_ticketMachine.PlaySound(m_soundId + m_ticketMachine.ticketMachineData.moreType.ToLower());
        }

        public void MoreClicked()
        {
			// Only "Books" changes the destination to the library scene. Every other type except
			// "Basics" navigates to the subject page.
			var link = SUBJECT_PAGE_LINK;
            // International markets use the keys from SetKey and ignore Level entirely.
            if (MarketAndLanguage.GetMarketLocation() == MarketLocation.INTERNATIONAL)
            {
                Debug.Log("****** More Button Type for international: " + m_ticketMachine.ticketMachineData.moreType);
                // The match is exact and case-sensitive, so an unlisted or differently cased type
                // such as "music" falls to default and records the library id.
                switch (m_ticketMachine.ticketMachineData.moreType)
                {
                    // Art pairs with the "Unique" params key; every other international case uses
                    // the libraries params key.
                    case "Art":
						SessionManager.SetSubjectPageIdAndParams(m_key_ART_ID_INT, m_key_KINDER_LIBRARY_ART_JSON_INT);
                        break;

                    case "Books":
                        SessionManager.SetSubjectPageIdAndParams(m_key_LIBRARY_ID_INT, m_key_KINDER_LIBRARY_JSON_INT);
                        link = MY_LIBRARY_LINK;
                        break;

                    case "Games":
                        SessionManager.SetSubjectPageIdAndParams(m_key_GAMES_ID_INT, m_key_KINDER_LIBRARY_JSON_INT);
                        break;

                    case "Music":
                        SessionManager.SetSubjectPageIdAndParams(m_key_SONGS_ID_INT, m_key_KINDER_LIBRARY_JSON_INT);
                        break;

                    case "Puzzles":
                        SessionManager.SetSubjectPageIdAndParams(m_key_PUZZLES_ID_INT, m_key_KINDER_LIBRARY_JSON_INT);
                        break;

                    case "Songs":
                        SessionManager.SetSubjectPageIdAndParams(m_key_SONGS_ID_INT, m_key_KINDER_LIBRARY_JSON_INT);
                        break;

                    // Basics opens the alphabet landing page through a command and returns before
                    // the navigation request, so no subject page is recorded.
                    case "Basics":
                        LandingPageIC command = new LandingPageIC(m_key_ALPHABET_ID_INT, null);
                        Facade.instance.Run(command);
                        return;

                    default:
                        SessionManager.SetSubjectPageIdAndParams(m_key_LIBRARY_ID_INT, m_key_KINDER_LIBRARY_JSON_INT);
                        break;
                }

                // The empty dictionary carries no extra navigation parameters. The chosen id and
                // params were stored through SessionManager before this request and are not part
                // of it.
                Transmitter.instance.Send(new NavigationEventRequestedSC(link, new Dictionary<string, string>(), false));
                return;
            }
            else
            {
                // A negative Level skips the switch entirely, including Basics, so nothing is
                // recorded in SessionManager, yet the navigation request below still goes out with
                // SUBJECT_PAGE_LINK.
                if (Level >= 0)
                {
                    Debug.Log("More Button Type: " + m_ticketMachine.ticketMachineData.moreType);
                    switch (m_ticketMachine.ticketMachineData.moreType)
                    {
                        case "Art":
                            // Level 6 stays on the lower group: Art gives ART_ID with KINDER_JSON.
                            // Level 7 or higher gives ART_AND_MUSIC_ID with FIRST_LIBRARY_JSON.
                            if (Level < 7)
                            {
                                SessionManager.SetSubjectPageIdAndParams(ART_ID, KINDER_JSON);
                            }
                            else
                            {
                                SessionManager.SetSubjectPageIdAndParams(ART_AND_MUSIC_ID, FIRST_LIBRARY_JSON);
                            }
                            break;

                        // Books records READING_ID or READING_AND_WRITING_ID rather than a library
                        // id, and it also switches the link to MY_LIBRARY_LINK.
                        case "Books":
                            if (Level < 7)
                            {
                                SessionManager.SetSubjectPageIdAndParams(READING_ID, KINDER_JSON);
                            }
                            else
                            {
                                SessionManager.SetSubjectPageIdAndParams(READING_AND_WRITING_ID, FIRST_LIBRARY_JSON);
                            }
                            link = MY_LIBRARY_LINK;
                            break;

                        // Music and Songs record the same pair at each level.
                        case "Music":
                            if (Level < 7)
                            {
                                SessionManager.SetSubjectPageIdAndParams(SONGS_ID, KINDER_LIBRARY_JSON);
                            }
                            else
                            {
                                SessionManager.SetSubjectPageIdAndParams(ART_AND_MUSIC_ID, FIRST_LIBRARY_JSON);
                            }
                            break;

                        case "Puzzles":
                            if (Level < 7)
                            {
                                SessionManager.SetSubjectPageIdAndParams(PUZZLES_ID, KINDER_LIBRARY_JSON);
                            }
                            else
                            {
                                SessionManager.SetSubjectPageIdAndParams(GAMES_AND_PUZZLES_ID, FIRST_LIBRARY_JSON);
                            }
                            break;

                        case "Songs":
                            if (Level < 7)
                            {
                                SessionManager.SetSubjectPageIdAndParams(SONGS_ID, KINDER_LIBRARY_JSON);
                            }
                            else
                            {
                                SessionManager.SetSubjectPageIdAndParams(ART_AND_MUSIC_ID, FIRST_LIBRARY_JSON);
                            }
                            break;

                        case "Basics":
                            LandingPageIC command = new LandingPageIC(ALPHABET_ID, null);
                            Facade.instance.Run(command);
                            return;

                        // Any unlisted type, including a differently cased name, gets GAMES_ID
                        // below Level 7 and GAMES_AND_PUZZLES_ID from Level 7, the same pair as
                        // Puzzles at that level.
                        default:
                            if (Level < 7)
                            {
                                SessionManager.SetSubjectPageIdAndParams(GAMES_ID, KINDER_LIBRARY_JSON);
                            }
                            else
                            {
                                SessionManager.SetSubjectPageIdAndParams(GAMES_AND_PUZZLES_ID, FIRST_LIBRARY_JSON);
                            }
                            break;
                    }
                }
                Transmitter.instance.Send(new NavigationEventRequestedSC(link, new Dictionary<string, string>(), false));
                return;
            }

            // This block is not reached, since both market branches return after their own
            // navigation request.
            if (Level >= 0)
            {
                Debug.Log("More Button Type: " + m_ticketMachine.ticketMachineData.moreType);
                link = SUBJECT_PAGE_LINK;
                switch (m_ticketMachine.ticketMachineData.moreType)
                {
                    case "Art":
                        if (Level < 7)
                        {
                            Transmitter.instance.Send(new SetSubjectPageIdAndParamsSC(ART_ID, KINDER_JSON));
                        }
                        else
                        {
                            Transmitter.instance.Send(new SetSubjectPageIdAndParamsSC(ART_AND_MUSIC_ID, FIRST_LIBRARY_JSON));
                        }
                        break;

                    case "Books":
                        if (Level < 7)
                        {
                            Transmitter.instance.Send(new SetSubjectPageIdAndParamsSC(LIBRARY_ID, KINDER_LIBRARY_JSON));
                        }
                        else
                        {
                            Transmitter.instance.Send(new SetSubjectPageIdAndParamsSC(LIBRARY_1_ID, FIRST_LIBRARY_JSON));
                        }
                        link = MY_LIBRARY_LINK;
                        break;

                    default:
                        if (Level < 7)
                        {
                            Transmitter.instance.Send(new SetSubjectPageIdAndParamsSC(GAMES_ID, KINDER_LIBRARY_JSON));
                        }
                        else
                        {
                            Transmitter.instance.Send(new SetSubjectPageIdAndParamsSC(GAMES_AND_PUZZLES_ID, FIRST_LIBRARY_JSON));
                        }
                        break;

                    case "Music":
                        if (Level < 7)
                        {
                            Transmitter.instance.Send(new SetSubjectPageIdAndParamsSC(SONGS_ID, KINDER_LIBRARY_JSON));
                        }
                        else
                        {
                            Transmitter.instance.Send(new SetSubjectPageIdAndParamsSC(ART_AND_MUSIC_ID, FIRST_LIBRARY_JSON));
                        }
                        break;

                    case "Puzzles":
                        if (Level < 7)
                        {
                            Transmitter.instance.Send(new SetSubjectPageIdAndParamsSC(PUZZLES_ID, KINDER_LIBRARY_JSON));
                        }
                        else
                        {
                            Transmitter.instance.Send(new SetSubjectPageIdAndParamsSC(GAMES_AND_PUZZLES_ID, FIRST_LIBRARY_JSON));
                        }
                        break;

                    case "Songs":
                        if (Level < 7)
                        {
                            Transmitter.instance.Send(new SetSubjectPageIdAndParamsSC(SONGS_ID, KINDER_LIBRARY_JSON));
                        }
                        else
                        {
                            Transmitter.instance.Send(new SetSubjectPageIdAndParamsSC(ART_AND_MUSIC_ID, FIRST_LIBRARY_JSON));
                        }
                        break;
                }

                Transmitter.instance.Send(new NavigationEventRequestedSC(link, new Dictionary<string, string>(), false));
            }
        }

        /// <summary>
        /// Reports the activity type from m_tmData, which the base click handler refreshes just
        /// before calling this.
        /// </summary>
        protected override string GetAnalyticsID()
        {
            return string.Format("native ticket machine:native more {0}", m_tmData.activityType);
        }

        protected override void ConnectToTM()
        {
            // The base call attaches the tap and hold handlers before this check, so a hidden
            // button keeps its subscriptions until OnDestroy removes them.
            base.ConnectToTM();

			if (SceneChecker.instance.IsBlacklisted(SUBJECT_PAGE_LINK))
            {

                gameObject.SetActive(false);
            }
        }
    }
}
