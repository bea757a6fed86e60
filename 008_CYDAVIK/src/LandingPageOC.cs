using System;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;
using CYDAVIK.UI.V1;
using UnityEngine.UI;
using CYDAVIK.BasicsSubpages.MonoMVC.V1;

/// <summary>
/// OutputCommand for the Basics landing page
/// </summary>
public class LandingPageOC : OutputCommand
{
    String m_subpage;


    /// <summary>
    /// The subpage is shown in the constructor, not in Execute, so it appears as soon as the
    /// command is built.
    /// </summary>
    public LandingPageOC(BasicSubpageManagerMVC.BasicsSubpageTypes p_pageType)
    {
        Debug.Log("LandingPageOC, p_pageType = " + p_pageType);
        
        // Display progress indicator.
        LoadingIndicatorHandler.instance.ShowProgressIndicator(true);

        // Load the subpage
        BasicSubpageManagerMVC.Instance.ShowSubpage(p_pageType);
    }

    protected override float Execute(View view)
    {
        return 0.0f;
       
    }
    
}
