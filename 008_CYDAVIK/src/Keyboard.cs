/*
 * Owns the keyboard prefab. LoadBundle loads it once from Resources into the static
 * KeyboardObject. Create clones it, stores the gate key in the static CURRENT_GATE_KEY that the
 * analytics views read, and slides the clone in. Show and Hide use DOTween to move the container's
 * local Y between the two marker transforms. LoadBundle has to run before Create because Create
 * instantiates KeyboardObject.
 */
using UnityEngine;
using DG.Tweening;

using CYDAVIK.WebServices.V1;
using CYDAVIK.UnityAudio.V1;

public class Keyboard : MonoBehaviour
{
    private const string PREFAB_NAME = "!PrefabsForBundlesOnly/AnyPlatform/international/AnyCountry/sdpi/NoEvent/NoRotation/sp_keyboard/Keyboard";
    private const string INSTANCE_NAME = "Keyboard";
	
    private const string BUNDLE_NAME = "sp_keyboard";
    
    public static GameObject KeyboardObject;

    public static string CURRENT_GATE_KEY;
 	
    [SerializeField]
    private Transform m_container;
    
    [SerializeField]
    private Transform m_containerMoveFrom;

    [SerializeField]
    private Transform m_containerMoveTo;
    
    [SerializeField]
    private float m_keyboardTweenTime = 1.2f;



    /// <summary>
    /// CURRENT_GATE_KEY is overwritten on every call, so it always reflects the most recently
    /// created keyboard.
    /// </summary>
    public static Keyboard Create(string gateKey)
    {
        CURRENT_GATE_KEY = gateKey;

        GameObject keyboardObj = GameObject.Instantiate(KeyboardObject);
		keyboardObj.name = INSTANCE_NAME;

        Keyboard keyboard = keyboardObj.GetComponent<Keyboard>();
        keyboard.Show();

        return keyboard;
    }

    public void Hide()
    {
		UnityAudioPlayerController.instance.StopAllSounds();
		
        RectTransform containerRectTransform = m_container.GetComponent<RectTransform>();
        RectTransform moveFromRectTransform = m_containerMoveFrom.GetComponent<RectTransform>();
        RectTransform moveToRectTransform = m_containerMoveTo.GetComponent<RectTransform>();
        
		if (containerRectTransform != null &&
			moveFromRectTransform != null &&
            moveToRectTransform != null)
        {
			// The container jumps to the on-screen marker and starts tweening toward the
			// off-screen Y, and then the object is deactivated in the same call.
			containerRectTransform.localPosition = moveToRectTransform.localPosition;
			m_container.DOLocalMoveY(moveFromRectTransform.localPosition.y, m_keyboardTweenTime);
		}
        else
        {
			Debug.LogError("Could not tween keyboard position.");
		}
		
        gameObject.SetActive(false);
    }

    public void Show()
    {
        // The object is activated first. The container then starts at the from marker and moves to
        // the to marker's Y over m_keyboardTweenTime seconds, which defaults to 1.2.
        gameObject.SetActive(true);
		
        RectTransform containerRectTransform = m_container.GetComponent<RectTransform>();
        RectTransform moveFromRectTransform = m_containerMoveFrom.GetComponent<RectTransform>();
        RectTransform moveToRectTransform = m_containerMoveTo.GetComponent<RectTransform>();
        
		if (containerRectTransform != null &&
			moveFromRectTransform != null &&
            moveToRectTransform != null)
        {
			containerRectTransform.localPosition = moveFromRectTransform.localPosition;
			m_container.DOLocalMoveY(moveToRectTransform.localPosition.y, m_keyboardTweenTime);
		}
        else
        {
			Debug.LogError("Could not tween keyboard position.");
		}
    }

    /// <summary>
    /// The single bundle key that identifies the keyboard assets.
    /// </summary>
    public static string[] GetBundleKeys()
    {
        return new string[] { BUNDLE_NAME };
    }

	public static void LoadBundle(CYDAVIKWebServicesResponse<MultiBundlePathPayload> response = null)
	{
		// The prefab loads only when none is cached, and the response argument is not read.
		if (KeyboardObject == null)
		{
            KeyboardObject = (GameObject)Resources.Load(PREFAB_NAME);

			Debug.LogError(KeyboardObject);
		}

	}

    private void OnDestroy()
    {
        // Clearing the static prefab on destroy means LoadBundle has to run again before the next
        // Create.
        KeyboardObject = null;
    }
}
