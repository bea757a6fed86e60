/*
 * Model for the Basics landing page MVC. It converts a page-type string to a subpage enum value
 * for LandingPageIC, toggles a pause flag, and returns the base class start commands unchanged.
 */
using CYDAVIK.Assets.V2;
using CYDAVIK.BasicsLandingPage.MonoMVC.V1;
using CYDAVIK.BasicsSubpages.MonoMVC.V1;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.WebServices.V1;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Model for the Basics landing page
/// </summary>
public class LandingPageModel : Model
{
    private AssetPathPayload m_assetPathPayload;
    protected string[] BUNDLE_KEYS = { "landingpage_basics",
        "sports_subpage_basics", 
        "music_subpage_basics",
        "family_subpage_basics",
        "numbers_subpage_basics",
        "color_subpage_basics",
        "english_sounds_subpage_basics",
        "topics_subpage_basics",
        "games_subpage_basics",
        "animations_subpage_basics",
        "shapes_subpage_basics",
        "books_subpage_basics",
        "sightwords_advanced_subpage_basics",
        "sightwords_intermediate_subpage_basics",
        "sightwords_beginner_subpage_basics",
        "sightwords_subpage_basics",
        "wordfamilies_subpage_basics",
        "alphabet_subpage_basics"};

    /// <summary>
    /// Starts true, so the first PlayPauseBackSoung call returns false.
    /// </summary>
    bool m_paused = true;
    
    public LandingPageModel()
    {
    }
    

    public BasicSubpageManagerMVC.BasicsSubpageTypes LoadSubpagePrefab(string p_pageToLoad)
    {
        // This Enum.Parse overload is case-sensitive and throws on an unknown name. LandingPageIC
        // catches that, logs it, and falls back to navigating to the item's URL.
        BasicSubpageManagerMVC.BasicsSubpageTypes myEnum = (BasicSubpageManagerMVC.BasicsSubpageTypes)System.Enum.Parse(typeof(BasicSubpageManagerMVC.BasicsSubpageTypes), p_pageToLoad);

        return myEnum;
    }

    public bool PlayPauseBackSoung()
    {
        // Flips and returns the new state: true to false, then back to true on the next call.
        m_paused = !m_paused;
        return m_paused;
    }


    public override List<OutputCommand> GetStartModelCommands()
    {
        Debug.Log("GetStartModelCommands");
        // Nothing is added to the base list.
        List<OutputCommand> modelStarupCommands = base.GetStartModelCommands();
        
      return modelStarupCommands;
    }
}
