using CYDAVIK.BasicsLandingPage.MonoMVC.V1;
using CYDAVIK.BasicsSubpages.MonoMVC.V1;
using CYDAVIK.BasicsSubpages.Utils;
using CYDAVIK.Core.Synapse.V1;

using System;
using System.Collections.Generic;
using CYDAVIK.Assets.V2;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.UI.V1;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// InputCommand for the Basics landing page
/// </summary>
public class LandingPageIC : InputCommand
{
    string m_pageType;
    UIItemCell m_item;
    public static Action OnActivityWasClicked;
    
    public LandingPageIC(string p_pageType, UIItemCell p_item)
    {
        m_pageType = p_pageType;
        m_item = p_item;
    }

    public override bool IsCommandForHistory()
    {
        return false;
    }

    /// <summary>
    /// A null m_item opens the subpage named by m_pageType. Otherwise linkType selects between a
    /// Unity subpage and native navigation, and any other value does nothing.
    /// </summary>
    protected override List<OutputCommand> Execute(Model model)
    {

        if( model is LandingPageModel)
        {
            List<OutputCommand> outputCommands = new List<OutputCommand>();
            try
            {
                // if m_item is null it's still in the same Landing Page. 
                // It's registered here because there are 2 differents buttons on the subpage. 
                // The Subpage exit ones, and the Landing Page Exit ones. 
                Debug.Log("m_item - " + m_item);
                if (m_item == null)
                {

                    BasicSubpageManagerMVC.BasicsSubpageTypes type =
                        (model as LandingPageModel).LoadSubpagePrefab(m_pageType);

                    outputCommands.Add(new LandingPageOC(type));

                }
                else
                {
                    Debug.Log(" m_item.subTitle = " + m_item.subTitle);
                    // Load Unity or Unity Activity depending on the type 
                    switch (m_item.subLinkType)
                    {
                        case "UNITY":

                            // Load Subpage
                            
                            BasicSubpageManagerMVC.BasicsSubpageTypes type =
                                (model as LandingPageModel).LoadSubpagePrefab(m_pageType);
                            
                            outputCommands.Add(new LandingPageOC(type));
                            break;
                        
                        // OnActivityWasClicked runs before navigation so that the subpage is
                        // recorded as last before the scene leaves.
                        case "NATIVE":
                            
                            // Set the subpage as last subpage. This will allow
                            // the subpge to be loaded when user comes back from the activity. 
                            if (OnActivityWasClicked != null)
                                OnActivityWasClicked();

                            ProcessNavigation(m_item);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);

                Debug.Log("ERROR - " +  m_pageType + " prefab doesn't exists.");
                ProcessNavigation(m_item);
            }
            
            return outputCommands;
        }
        else
        {
            return new List<OutputCommand>();
        }
    }

    /// <summary>
    /// Sends nothing for a null item or an empty subURL.
    /// </summary>
    private void ProcessNavigation(UIItemCell item)
    {
        if (item != null && !String.IsNullOrEmpty(item.subURL))
        {
            Transmitter.instance.Send(new NavigationEventRequestedSC(item.subURL));
        }
    }
}
