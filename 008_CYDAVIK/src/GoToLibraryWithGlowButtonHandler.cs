/*
 * Replaces the glow handler's click with a library transition: it reports click analytics, fades
 * the sender over one second, stores a subject page id and parameters chosen by localization
 * language, then requests navigation to LibraryExperience. The account-type check and highlight
 * settings of the base click are not used here.
 */
using CYDAVIK.DalneTia.Popups;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Classroom.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Utils;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[ButtonHandlerClass("GoToLibraryWithGlow")]
public class GoToLibraryWithGlowButtonHandler : GlowButtonWithParametersHandler
{
    public override void OnButtonClicked(GameObject sender)
    {
        SendClickAnalytics();
        StartCoroutine(MakeLibraryTransition(sender));
    }

    private IEnumerator MakeLibraryTransition(GameObject sender)
    {
        var sceneName = "LibraryExperience";
        yield return StartCoroutine(ChangeEffectAlpha(sender, 1f, true, false));

        var languageKey = MarketAndLanguage.GetLocalizationLanguageString();
        switch(languageKey)
        {
            case "en-US":
            case "es-US":
            {
                // For US English or Spanish, a path level above 6, for example 7, picks the 1st &
                // 2nd Grade library; level 6 or below, or no UserDataManager, picks T-K.
                if(UserDataManager.instance != null && UserDataManager.instance.GetUserPathLevel() > 6)
                {
                    SessionManager.SetSubjectPageIdAndParams("en-fi-li-firs", "[\"1st & 2nd Grade Classroom Library\", \"\", \"en\", \"\"]");
                }
                else
                {
                    SessionManager.SetSubjectPageIdAndParams("en-tk-li-pres", "[\"T-K Classroom Libraries\", \"\", \"en\", \"\"]");
                }
            }
            break;

            case "zh-CN":
            case "zh-TW":
            {
                SessionManager.SetSubjectPageIdAndParams("zhs-tk-li", "[\"T-K Classroom Libraries\",\"\",\"zhs\",\"\"]");
            }
            break;

            case "ja-JP":
            {
                SessionManager.SetSubjectPageIdAndParams("ja-tk-li", "[\"T-K Classroom Libraries\",\"\",\"ja\",\"\"]");
            }
            break;

            default:
            {
            	Debug.LogErrorFormat("GoToLibraryWithGlowButtonHandler.MakeLibraryTransition case {0} not implemented.",languageKey);
            	// An unlisted language logs the error and ends the coroutine without storing a
            	// page or navigating.
            	yield break;
            }
        }
        Transmitter.instance.Send(new NavigationEventRequestedSC(sceneName, null, false));
    }
}
