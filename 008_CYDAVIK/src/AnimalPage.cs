/*
 * An animal page that registers button handlers under fixed child paths of its hierarchy when it
 * wakes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Assets.V2;

public class AnimalPage : CYDAVIK.Pages.V1.BasePageWithParameters
{
	const string BACKGROUND_MUSIC = "/artwork/snd/sitemap/zoo.mp3";

	protected override void Awake()
	{		
		// The base Awake runs first, before any buttons are registered.
		base.Awake ();

		// Register all the buttons
		AddHandlerToAndRegisterButtons("Footer");

		// Each path is relative to this page's transform; the buttons under it get their handlers
		// from this call.
		AddHandlerToAndRegisterButtons("ButtonsContainer");	

		AddHandlerToAndRegisterButtons("Footer/AnimalSelectorGroup/ArrowButtonsContainer");	
		
		AddHandlerToAndRegisterButtons("FactPlayer/FactPlayerUI/Header");	
		AddHandlerToAndRegisterButtons("FactPlayer/FactPlayerUI/Header/FactPlayerButtons");	
	}

    /// <summary>
    /// The empty override replaces the base Start, so that base behaviour does not run on this
    /// page.
    /// </summary>
    protected override void Start()
    {

    }
}
