/*
 * Gates scene navigation. Check rejects a scene when MayEnterScene fails and otherwise defers to
 * the base checker, and HandleSC reports the outcome as a SceneVerifiedSC. MayEnterScene cuts the
 * requested name at its first '?' and asks for a password on entry into the protected group of
 * parent scenes and html5 paths. It remembers the last allowed scene, so moving within that group
 * needs no new prompt. On phones, assessments are redirected to the parent dashboard, and static
 * helpers let other code test whether a scene belongs to the parent section.
 */
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.UI.V1;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace CYDAVIK.DalneTia.Scenes
{
    public class ELASceneChecker : SceneChecker
    {
        /// <summary>
        /// The scenes that count as the parent section. This is a different set from
        /// SCENES_REQUIRES_PASSWORD: for example, ParentHomepage is password-protected but is not
        /// listed here.
        /// </summary>
        public static  ReadOnlyCollection<string> ParentSectionSceneNames  = new List<string>()
                                                                                {
                                                                                     "ParentDashHome",
                                                                                     "ParentMyAccount",
                                                                                     "ParentSettings",
                                                                                     "ParentCustomerSupport",
                                                                                     "ParentCurriculumLanding",
                                                                                     "ParentCurriculumLevels",
                                                                                     "ParentLearningPathLanding",
                                                                                     "ParentLearningPathLevels",
                                                                                     "ParentTimeLimitPage",
                                                                                     "ParentSelectChildPage",
                                                                                     "ParentFAQs",
                                                                                     "ParentTeacherSelecting",
                                                                                     "ParentDashMyAccountBilling"
                                                                                }.AsReadOnly();
        /// <summary>
        /// Set in Awake and cleared in OnDestroy only while it still points at this object, so
        /// destroying an older checker does not unset a newer one.
        /// </summary>
        public static ELASceneChecker                 instance                    { get; private set; }
        /// <summary>
        /// Matched exactly against the cleaned request. Query strings are removed first, so
        /// "/html5/parents/myaccount?tab=1" matches "/html5/parents/myaccount".
        /// </summary>
        private readonly string[]                     SCENES_REQUIRES_PASSWORD    = {"ParentHomepage",
                                                                                     "ParentDashHome",
                                                                                     "ParentTimeLimitPage",
                                                                                     "ParentMyAccount",
                                                                                     "ParentSettings",
                                                                                     "ParentCustomerSupport",
                                                                                     "ParentCurriculumLanding",
                                                                                     "ParentCurriculumLevels",
                                                                                     "ParentLearningPathLanding",
                                                                                     "ParentLearningPathLevels",
                                                                                     "ParentSelectChildPage",
                                                                                     "ParentFAQs",
                                                                                     "ProgressTracker",
                                                                                     "ParentTeacherSelecting",
                                                                                     "ParentDashMyAccountBilling",
                                                                                     "/html5/parents/progress_tracking",
                                                                                     "Childsettings",
                                                                                     "/html5/parents/child_settings",
                                                                                     "ParentCurriculumLevels",
                                                                                     "MyAccount",
                                                                                     "/html5/parents/myaccount",
                                                                                     "CustomerSupport",
                                                                                     "/html5/customer_support",
                                                                                     "Community",
                                                                                     "/html5/abc/share",
                                                                                     "/html5/popups/assessment_purchase",
                                                                                     "CurriculumOverview",
                                                                                     "/html5/parents/curriculum_overview",
                                                                                     "HowToVideos",
                                                                                     "/html5/parents/howtovideos",
                                                                                     "Settings",
                                                                                     "/html5/popups/settings_popup.php"
                                                                                 };
        /// <summary>
        /// A parameter key whose presence shows the password was entered; MayEnterScene removes it
        /// after one use.
        /// </summary>
        public const  string                          PASSWORD_VALIDATED_KEY      = "AUTH_PASSWORD_MODAL";

        /// <summary>
        /// The last scene allowed through MayEnterScene. Its starting value is outside the
        /// protected list, so the first protected request needs the validated key.
        /// </summary>
        string m_previousScene = "temp";

        /// <summary>
        /// Compares the active scene's name with ParentSectionSceneNames and returns true on the
        /// first exact match.
        /// </summary>
        public static bool IsInParentSection()
        {
            foreach (string sceneName in ParentSectionSceneNames)
            {
                if (SceneManager.GetActiveScene().name == sceneName)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Runs the same test on a given name; a null name matches nothing.
        /// </summary>
        public static bool IsSceneAParentSectionScene(string sceneName)
        {
            foreach (string currentSceneName in ParentSectionSceneNames)
            {
                if (sceneName == currentSceneName)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Registers AssessmentCheck for the AssessmentsMain scene after the base setup; each Awake
        /// replaces the static instance with the newest checker.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            instance = this;
			
            AddChecker("AssessmentsMain", AssessmentCheck);
        }
		
		/// <summary>
		/// The password and exclusion rules run first. On rejection, the progress indicator is
		/// hidden and the base checks are skipped.
		/// </summary>
		public override bool Check(NavigationEventRequestedSC parameters)
		{
			if (!MayEnterScene(parameters))
			{
                print("CANT ENTER SCENE!");
                LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
                return false;
			}
			
			return base.Check(parameters);
		}

        /// <summary>
        /// On phones, sends a new navigation request for ParentDashHome and returns false; every
        /// other device type passes.
        /// </summary>
        private static bool AssessmentCheck()
        {
            print("Assessment check");
            if (QualityManager.GetDeviceType() == HandheldType.PHONE)
            {       
                NavigationEventRequestedSC sc = new NavigationEventRequestedSC();

                sc.m_scene = "ParentDashHome";
                Transmitter.instance.Send(sc);
				
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// A blacklisted name returns true at once and does not update m_previousScene. A protected
        /// name needs the password when it is ParentHomepage or when the previous scene was
        /// unprotected. Without PASSWORD_VALIDATED_KEY, a LoadSceneRequiresPasswordSC carrying the
        /// command is sent and the method returns false; with the key, the key is removed so a
        /// later entry from outside the group asks again. For example, ParentDashHome to
        /// ParentSettings passes, but an unprotected scene to ParentSettings prompts. A null or
        /// empty name is allowed and leaves m_previousScene unchanged.
        /// </summary>
        protected override bool MayEnterScene(NavigationEventRequestedSC command)
        {
            string currentURL = CleanURL(command.m_scene); 
            if (!string.IsNullOrEmpty(currentURL))
            {
                if (IsBlacklisted(currentURL))
                {
                    return true;
                }
                else if (SCENES_REQUIRES_PASSWORD.Contains(currentURL))
                {
                    //Allows back and forth between parent pages without password
                    //HomePage can require password - and flow can always start there
                    if ( currentURL == "ParentHomepage" || !SCENES_REQUIRES_PASSWORD.Contains(m_previousScene) )
                    {
                        if (command.m_parameters == null || !command.m_parameters.ContainsKey(PASSWORD_VALIDATED_KEY))
                        {
                            Transmitter.instance.Send(new LoadSceneRequiresPasswordSC(command));
                            return false;
                        }
                        else 
                        {
                            // Unauthorize user after they entered with password
                            command.m_parameters.Remove(PASSWORD_VALIDATED_KEY);
                        }
                    }

                    
                }

                //Update prevScene
                m_previousScene = currentURL;
            }

            return true;
        }

        /// <summary>
        /// Runs Check on the static instance and sends a SceneVerifiedSC carrying the same command
        /// and the result.
        /// </summary>
        public override void HandleSC(CheckSceneSC sc)
        {
            if (instance.Check(sc.command))
            {
                Transmitter.instance.Send(new SceneVerifiedSC(sc.command, true));
            }
            else
            {
                Transmitter.instance.Send(new SceneVerifiedSC(sc.command, false));
            }
        }

        /// <summary>
        /// Returns the request cut before its first '?', so "Settings?x=1" gives "Settings". A name
        /// with no '?', or one that starts with '?', is returned whole.
        /// </summary>
        private string CleanURL( string str )
        {
            string cleanStr = StripUntil(str, '.');
            cleanStr = StripUntil(str, '?');
            return cleanStr;
        }

        /// <summary>
        /// Returns the text before the first c. If str is null, c is absent, or c is at index 0,
        /// str comes back unchanged; for example, ("a.b", '.') gives "a".
        /// </summary>
        private string StripUntil(string str, char c)
        {
            int 		index       = str == null ? -1 : str.IndexOf(c);
            string      NewString 	= str;
			
            if (index > 0)
            {
                NewString = str.Substring(0, index);
            }
            
            return NewString;
        }

        private void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }
    }
}
