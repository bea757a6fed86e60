/*
 * Landing page for the shopping plaza that, in Awake, shows either the boy or the girl clothing
 * button according to the user's chosen clothing store and starts a left-to-right highlight of its
 * buttons. Every pointer enter, hold and tap on a child runs a subscription check, which sends a
 * purchase message through the Transmitter when the store is not available. When the page's asset
 * data arrives, the base handler runs and then the loading indicator is hidden.
 */
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Pages.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.WebServices.V1;
using UnityEngine.Events;
using UnityEngine;
using CYDAVIK.UI.V1;
using DG.Tweening;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.DalneTia.Models.UserDataPayload;
using UnityEngine.Assertions;
using CYDAVIK.DalneTia.ReadToMe;

public class ShoppingPlazaLandingPage : BasePageWithParameters
{
	private const string BUTTON_PATH = "Content/ShoppingPlaza/FromPSD/background/Buttons";
	Transform boyClothingButton;
	Transform girlClothingButton;

	protected override void Awake()
	{
		base.Awake();
		SelectBoyOrGirlClothingShop(BUTTON_PATH);
		StartCoroutine(HighlightButtonsFromLeftToRight(true));
	}

	protected override void Start()
	{
		SetAlphaToObjects(buttons);
	}

	protected override void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
	{
		// Each of the three pointer actions runs the same check.
		pointerEventHandler.OnPointerEnterAction += CheckForSubscription;
		pointerEventHandler.OnHoldAction += CheckForSubscription;
		pointerEventHandler.OnTapAction += CheckForSubscription;
	}
	void CheckForSubscription()
	{
		if (!IsStoreAvailableForThisAccount())
		{
			Debug.LogError("No User Accout Info Yet");
			ShowWindowsBuySubcription();
		}
	}
	bool IsStoreAvailableForThisAccount()
	{
		Debug.Log("IsStoreAvailableForThisAccount: Not Implemented");
		return true;
	}
	void ShowWindowsBuySubcription()
	{
		var sc = new ShowMessageSC("This is a temporary window while we have no prefab for this window", "Buy Subscribtion!");
		Transmitter.instance.Send(sc);
	}

	void SelectBoyOrGirlClothingShop(string path)
	{
		// Both buttons are looked up under the given path; if no clothing store was chosen,
		// neither button's active state is changed.
		boyClothingButton = transform.Find(path + "/GlowButtonWithParameters/BoysClothing");
		girlClothingButton = transform.Find(path + "/GlowButtonWithParameters/GirlsClothing");
		if (UserDataManager.instance.GetChosenClothingStore() == ChosenClothingStore.MALE)
		{
			boyClothingButton.gameObject.SetActive(true);
			girlClothingButton.gameObject.SetActive(false);
		}
		else if (UserDataManager.instance.GetChosenClothingStore() == ChosenClothingStore.FEMALE)
		{
			boyClothingButton.gameObject.SetActive(false);
			girlClothingButton.gameObject.SetActive(true);
		}
		else
		{
			Debug.Log("Could not find user data!");
		}
	}

	protected override void OnReceivedData(CYDAVIKWebServicesResponse<GetAssetsPayload> response)
	{
		base.OnReceivedData(response);
		// Hides the loading indicator after the base class has handled the data.
		LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
	}
}
