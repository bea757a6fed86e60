/*
 * Button handler registered under GoToShop that plays touch effects on press and release and a
 * sound on hold. On click it parses the object's name into a shop category and optional
 * sub-category, sends analytics and runs the transition effect.
 */
using System.Collections;
using CYDAVIK.UnityAudio.V1;
using UnityEngine;
using UnityEngine.UI;

[ButtonHandlerClassAttribute("GoToShop")]
public class GoToShopButtonHandler : ButtonHandlerAdditionalContentParametersHandler
{
	protected string category;
	protected string subCategory;
	protected float minTouchEffectInterval = 1;

	private void ParseName()
	{
		// The name is split on commas: "toys,zone2" gives category toys and subCategory zone2,
		// while a name with no comma gives an empty subCategory.
		var strParts = name.Split(',');
		category = strParts[0];
		subCategory = strParts.Length >= 2 ? strParts[1] : string.Empty;
	}

	public override void Initialize()
	{
		var button = GetComponent<Button>();
		var image = GetComponent<Image>();
		if (button != null && image != null)
		{
			// Copies the button's normal colour onto the image, then disables the Button
			// component; both components must exist or nothing changes.
			image.color = button.colors.normalColor;
			button.enabled = false;
		}
	}

	public override void OnButtonClicked(GameObject sender)
	{
		ParseName();
		SendClickAnalytics();
		StartCoroutine(MakeTransitionWithEffect(gameObject));
	}

	public override void OnButtonDown(GameObject sender)
	{
		StartCoroutine(ChangeEffectAlpha(sender, 1, true, false));
	}

	public override void OnButtonUp(GameObject sender)
	{
		StartCoroutine(ChangeEffectAlpha(sender, 1, false, true));
	}

	public override void OnHold(GameObject sender)
	{
		// Stops other content audio first, then plays the sound whose id is this GameObject's
		// name.
		UnityAudioPlayerController.instance.StopAllSounds(AudioGroupType.CONTENT_AUDIO);
		UnityAudioPlayerController.instance.PlaySoundById(gameObject.name);
	}

	public override void OnRelease(GameObject sender)
	{

	}

	IEnumerator MakeTransitionWithEffect(GameObject button)
	{
		yield return StartCoroutine(ChangeEffectAlpha(button, 1, true, true));
	}
	string LinkFromCategory
	{
		get
		{
			var link = $"https://www.kidsstore.example/html5#abc/sitemap/{category}_itemstore";
			// The sub-category, when set, is appended as a zone query parameter.
			if (!string.IsNullOrEmpty(subCategory))
			{
				link += "?zone=" + subCategory;
			}
			return link;
		}
	}
}
