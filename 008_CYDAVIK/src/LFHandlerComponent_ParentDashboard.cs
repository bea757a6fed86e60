/*
 * Overrides its base class's Awake and OnDestroy with empty bodies, so neither base implementation
 * runs for this component.
 */
using UnityEngine;
using Core.Localization.LinguaFranca.Runtime;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.V1.Utils;

public class LFHandlerComponent_ParentDashboard : LFHandlerComponent
{
    #region LF2 Related Methods

    protected override void Awake()
    {
    }//end Awake

    protected override void OnDestroy()
    {
    }//end OnDestroy

    #endregion
        
}//end LFHandlerComponent_ParentDashboard
