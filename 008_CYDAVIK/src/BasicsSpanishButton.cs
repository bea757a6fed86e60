using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using CYDAVIK.WebServices.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.BasicsLandingPage.MonoMVC.V1;

/// <summary>
/// Used for any buttons on the Home Page screens
/// Modified from the button class so it can detect both
/// clicks/drags, holds, enters, and exits
/// </summary>
public class BasicsSpanishButton : UnityEngine.UI.Button, IDragHandler, IBeginDragHandler, IEndDragHandler
{
	// hold threshold in seconds
	private readonly float HOLD_THRESHOLD = 0.5f;
	/// <summary>
	/// True between pointer down and up or a drag start; the hold coroutine checks it so
	/// releasing before 0.5 seconds does not fire a hold.
	/// </summary>
	private bool m_pointerDown =  false;
	/// <summary>
	/// Set on pointer down and cleared by a drag start or once the hold time passes, so a drag or a
	/// long press never counts as a click.
	/// </summary>
	private bool m_canClick = false;
	private ScrollRect m_parentScrollRect;
	private Coroutine m_holdCoroutine;

	/// <summary>
	/// Values to be filled into the Settings pop up
	/// </summary>
	public virtual string ButtonKey
	{
		get
		{
			return string.Empty;
		}
	}

	public System.Action m_onClick;
	public System.Action m_onExit;
	public System.Action m_onEnter;
	public System.Action m_onHold;

	public bool m_embeddedROAudio = false;			// should the rollover audio be embeded within the level?
	public bool m_isActivity = false;				// Is this an activity?
	public bool m_isROLoaded = false;				// is the rollover audio loaded and ready to go?
	public string m_roSound;						// name of the rollover sound

	/// <summary>
	/// OnBeginDrag from the IBeginDragHandler class
	/// Passes the drag information to the parent scroll view
	/// </summary>
	/// <param name="eventData">pointer data object</param>
	public void OnBeginDrag(PointerEventData eventData)
	{
		m_canClick = false;
		m_pointerDown = false;
		if (m_parentScrollRect != null)
		{
			m_parentScrollRect.OnBeginDrag(eventData);
		}
	}

	/// <summary>
	/// OnDrag from the IDragHandler class
	/// Passes the drag information to the parent scroll view
	/// </summary>
	/// <param name="eventData">pointer data object</param>
	public void OnDrag(PointerEventData eventData)
	{
		if (m_parentScrollRect != null)
		{
			m_parentScrollRect.OnDrag(eventData);
		}
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		if (m_parentScrollRect != null)
		{
			m_parentScrollRect.OnEndDrag(eventData);
		}
	}

	/// <summary>
	/// OnClick
	/// </summary>
	/// <param name="eventData">pointer data object</param>
	public override void OnPointerClick(PointerEventData eventData)
	{
		if (m_canClick)
		{
			OnClick();
			// The custom action runs before the base Button click, and only when m_canClick is
			// still set.
			base.OnPointerClick(eventData);
		}
	}

	/// <summary>
	/// Starts the hold coroutine
	/// </summary>
	/// <param name="eventData">pointer data object</param>
	public override void OnPointerDown(PointerEventData eventData)
	{
		m_canClick = true;
		m_pointerDown = true;
		// Each press stops the earlier hold coroutine and starts a new one.
		if (m_holdCoroutine != null) StopCoroutine(m_holdCoroutine);
		m_holdCoroutine = StartCoroutine(OnHoldCoroutine());
		base.OnPointerDown(eventData);
	}

	/// <summary>
	/// Updates the button state
	/// </summary>
	/// <param name="eventData">pointer data object</param>
	public override void OnPointerUp(PointerEventData eventData)
	{
		m_pointerDown = false;
		base.OnPointerUp(eventData);
	}

	/// <summary>
	/// Detects when mouse is over the button
	/// </summary>
	/// <param name="eventData">pointer data object</param>
	public override void OnPointerEnter(PointerEventData eventData)
	{
		OnEnter();
		base.OnPointerEnter(eventData);
	}

	/// <summary>
	/// Detects when cursor exits the button
	/// </summary>
	/// <param name="eventData">pointer data object</param>
	public override void OnPointerExit(PointerEventData eventData)
	{
		OnExit();
		base.OnPointerExit(eventData);
	}

	/// <summary>
	/// Used to detect if it is a mouse down event for x amount of seconds
	/// Sends a hold event if the mouse down is held for x amount of seconds
	/// </summary>
	private IEnumerator OnHoldCoroutine()
	{
		yield return new WaitForSeconds(HOLD_THRESHOLD);
		// Note: setting canClick to false is what allows us to perform a
		// hold and still be able to scroll past this
		m_canClick = false;
		// A hold only plays if the pointer is still down when the 0.5 second timer ends.
		if (m_pointerDown)
		{
			OnHold();
		}
	}

	/// <summary>
	/// Gets a ref to the parent scroll rect
	/// </summary>
	protected virtual void Start()
	{
		m_parentScrollRect = GetComponentInParent<ScrollRect>();
	}

	#region OnAction Methods

	private void OnClick()
	{
		Track();

		if (null != m_onClick)
			m_onClick();
	}

	private void OnHold()
	{
		PlayROAudio();

		if (null != m_onHold)
			m_onHold();
	}

	private void OnEnter()
	{
		if (null != m_onEnter)
			m_onEnter();
	}

	private void OnExit()
	{
		if (null != m_onExit)
			m_onExit();
	}

	#endregion


	/// <summary>
	/// Track this button
	/// </summary>
	private void Track()
	{
	}

	#region rollover audio

	/// <summary>
	/// Play the roll over audio
	/// </summary>
	private void PlayROAudio()
	{
		if (!string.IsNullOrEmpty(m_roSound))
		{
			if (m_isActivity)
			{
				// Prefixes a slash so the sound path joins the root URL correctly, e.g. "a.mp3"
				// becomes "/a.mp3". This changes m_roSound itself, so later plays skip it.
				if (m_roSound[0] != '/')
					m_roSound = $"/{ m_roSound }";
				
				// get the full url path
				var url = WebServicesWrapper.instance.GetDomainWithKey("real_cdn_root_url");

				// don't add on the artwork if it is already set
				if (!url.Contains("artwork"))
				{
					// Appends "/artwork" only when the root lacks it, the counterpart to the
					// artwork stripping done on icon paths.
					url += "/artwork";
				}

				url += m_roSound;

				var po = new SoundConfigParamObject();
				po.m_pathToClip = url;
                // The URL hash serves as the sound id, so repeated holds on the same tile reuse
                // one id.
                po.m_uniqueId = url.GetHashCode().ToString();
                po.m_groupType = AudioGroupType.ROLLOVER_AUDIO;

                UnityAudioPlayerController.instance.PlaySound(po);
			}
			else
			{
				// strip off .mp3
				if (m_roSound.Contains(".mp3"))
				{
					// Non-activity sounds are localization keys, so the extension is removed; this
					// also rewrites m_roSound permanently.
					m_roSound = m_roSound.Replace(".mp3", string.Empty);
				}

				StartCoroutine(PlayNonActivityRO());
			}
		}
	}

	private IEnumerator PlayNonActivityRO()
	{
        // blank string if we are in the core worldview
        string localizationContext = string.Empty;

        // we are in one of the worldviews if we need to find the specific audio
            localizationContext = "BasicsSubpages";

        // pull the audio off of the main Basics page
        var basicMainPage = GetComponentInParent<BasicLandingPageManagerMVC>();
        // A Basics landing page parent overrides the default "BasicsSubpages" context with its own
        // asset key.
        if (basicMainPage != null)
        {
            localizationContext = basicMainPage.GetAssetKey();
        }

        // stop current audio from playing
        UnityAudioPlayerController.instance.StopAllSounds(AudioGroupType.CONTENT_AUDIO);

        // it's already a localized key because it's coming directly from the webservices data
        var po = new SoundConfigParamObject();
        po.m_localizedKey = m_roSound;
        po.m_localizationContext = localizationContext;
        po.m_groupType = AudioGroupType.ROLLOVER_AUDIO;

        UnityAudioPlayerLocalized.instance.PlaySound(po);
		yield return null;
	}

	#endregion
}
