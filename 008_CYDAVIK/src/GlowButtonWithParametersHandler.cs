/*
 * Adds data-driven highlighting and an optional account-type gate to a parameterised button
 * handler. HandleParameters reads JSON-encoded values from the dynamic parameters into fields, and
 * the click path uses them: a mismatched account type opens the feature-unavailable popup, a tap
 * highlight swaps the image color for a set time, and a hold highlight fades through
 * ChangeEffectAlpha before the base click runs. Pointer and button events turn the hold glow on
 * and off across handlers with the same name under the same parent.
 */
using System.Collections;
using System.Collections.Generic;
using CYDAVIK.DalneTia.Popups;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Core.Synapse.V1;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

[ButtonHandlerClass("GlowButtonWithParameters")]
public class GlowButtonWithParametersHandler : ButtonWithParametersHandler
{
	private const string HIGHLIGHT_COLOR_KEY = "highlight_color";
	private const string HIGHLIGHT_DURATION_KEY = "highlight_duration";
	private const string HIGHLIGHT_HOLD_KEY = "highlight_hold";
	private const string HIGHLIGHT_TAP_KEY = "highlight_tap";
	private const string HIGHLIGHT_TRANSITION_KEY = "highlight_transition_time";
	private const string CHECK_ACCOUNT_KEY = "check_account_type";

	private float m_highlightDuration = 0f;
	private Color m_highlightColor = Color.white;
	private Color m_originalColor;
	private bool m_highlightTap = false;
	private bool m_highlightHold = false;
	private float m_highlightTransitionTime = 1f;
	private Image m_image;
	private string[] m_accountType;

    protected override void Awake()
    {
        base.Awake();
        InitializeReferences();
    }

    private void InitializeReferences()
    {
        m_image = GetComponent<Image>();
        if(m_image != null)
        {
            m_originalColor = m_image.color;
        }
        Button button = GetComponent<Button>();
        // When both an Image and a Button exist, the image takes the button's normal color and the
        // Button component is disabled; the image's original color was saved just before, for
        // ResetColor.
        if(button != null && m_image != null)
        {
            m_image.color = button.colors.normalColor;
            button.enabled = false;
        }
    }

	public override void HandleParameters (Dictionary<string, string> dynamic_parameters)
	{
        base.HandleParameters (dynamic_parameters);

        if(dynamic_parameters != null)
        {
            if (dynamic_parameters.ContainsKey(HIGHLIGHT_DURATION_KEY)) 
            {
                // Each value is JSON text, so "0.5" gives 0.5f and "true" gives true; missing keys
                // keep the field defaults.
                m_highlightDuration = JsonConvert.DeserializeObject<float>(dynamic_parameters [HIGHLIGHT_DURATION_KEY]);
            }
            if (dynamic_parameters.ContainsKey(HIGHLIGHT_COLOR_KEY)) 
            {
                m_highlightColor = JsonConvert.DeserializeObject<Color>(dynamic_parameters [HIGHLIGHT_COLOR_KEY]);
            }
            if (dynamic_parameters.ContainsKey(HIGHLIGHT_HOLD_KEY)) 
            {
                m_highlightHold = JsonConvert.DeserializeObject<bool>(dynamic_parameters [HIGHLIGHT_HOLD_KEY]);
            }
            if (dynamic_parameters.ContainsKey(HIGHLIGHT_TAP_KEY)) 
            {
                m_highlightTap = JsonConvert.DeserializeObject<bool>(dynamic_parameters [HIGHLIGHT_TAP_KEY]);
            }
            if (dynamic_parameters.ContainsKey(HIGHLIGHT_TRANSITION_KEY)) 
            {
                m_highlightTransitionTime = JsonConvert.DeserializeObject<float>(dynamic_parameters [HIGHLIGHT_TRANSITION_KEY]);
            }
            if (dynamic_parameters.ContainsKey(CHECK_ACCOUNT_KEY)) 
            {
                char separator = ',';
                // Splits on commas without trimming, so "A,B" yields A and B, but "A, B" yields "
                // B", which will not match.
                m_accountType = dynamic_parameters [CHECK_ACCOUNT_KEY].Split(separator);
            }
        }
	}

	public override void OnButtonClicked (GameObject sender)
	{
		// Any one listed type equal to GetMasterAccountType lets the click through; with no list
		// there is no check.
		if(m_accountType != null)
		{
			var doesMatchAccountType = false;
			for (int i = 0; i < m_accountType.Length; i++) 
			{
				if(m_accountType[i] == UserDataManager.instance.GetMasterAccountType())
				{
					doesMatchAccountType = true;
				}
			}
			
			if(!doesMatchAccountType)
			{
				Transmitter.instance.Send (new OpenPopupSC ("POPUP_FEATURE_UNAVAILABLE"));
				return;
			}
		}
		
		// Tap takes priority over hold; with neither set, the base click is not called.
		if(m_highlightTap) 
		{
			StartHighlight ();
			base.OnButtonClicked (sender);
		}
		else if(m_highlightHold)
		{
			StartCoroutine (Transition (sender));
		}
	}

	public override void OnButtonDown (GameObject sender)
	{
		base.OnButtonDown (sender);
		// Glow starts on button down only while the left mouse button is held.
		if (Input.GetMouseButton (0))
			TurnOnGlow ();
	}

	public override void OnButtonUp (GameObject sender)
	{
		base.OnButtonUp (sender);
		TurnOffGlow ();
	}

	public override void OnPointerDown (GameObject sender)
	{
		base.OnPointerDown (sender);
		TurnOnGlow ();
	}

	public override void OnHold (GameObject sender)
	{
		// The glow is turned off before the base hold handling runs.
		TurnOffGlow ();
		base.OnHold (sender);
	}

    private void TurnOnGlow()
    {
        if (m_highlightHold)
        {
            // Searches the parent's children for handlers with this object's name, itself
            // included, and runs the fade on each from this component.
            GlowButtonWithParametersHandler[] glowButtonWithParametersHandlers = transform.parent.GetComponentsInChildren<GlowButtonWithParametersHandler>();
            for (int i = 0; i < glowButtonWithParametersHandlers.Length; i++)
            {
                var current = glowButtonWithParametersHandlers[i];
                if (current.name == name)
                {
                    StartCoroutine(ChangeEffectAlpha(current.gameObject, m_highlightTransitionTime, true, false));
                }
            }
        }
    }

    private void TurnOffGlow()
    {
        if (m_highlightHold)
        {
            GlowButtonWithParametersHandler[] glowButtonWithParametersHandlers = transform.parent.GetComponentsInChildren<GlowButtonWithParametersHandler>();
            for (int i = 0; i < glowButtonWithParametersHandlers.Length; i++)
            {
                var current = glowButtonWithParametersHandlers[i];
                if (current.name == name)
                {
                    StartCoroutine(ChangeEffectAlpha(current.gameObject, m_highlightTransitionTime, false, true));
                }
            }
        }
    }

	private void StartHighlight()
	{
		if (m_image != null) 
		{
			m_image.color = m_highlightColor;
			StartCoroutine (ResetColor ());
		}
	}

	private IEnumerator ResetColor()
	{
		// Waits m_highlightDuration seconds, which defaults to 0, before the original color is
		// restored.
		yield return new WaitForSeconds (m_highlightDuration);
		m_image.color = m_originalColor;
	}

	private IEnumerator Transition(GameObject sender)
	{
		// The base click fires only after the fade coroutine finishes.
		yield return StartCoroutine (ChangeEffectAlpha (sender, m_highlightTransitionTime, true, false));
		base.OnButtonClicked (sender);
	}
}
