using UnityEngine;
using UnityEngine.Events;
using TMPro;
using CYDAVIK.WebServices.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.Core.V1;
using CYDAVIK.Assets.V2;
using CYDAVIK.Classroom.V1;
using CYDAVIK.OfflineExperience.UnifiedPrefabs;
using System;

/// <summary>
/// A single activity tile created from the asset bundle; it loads its icon, wires the hold sound
/// and opens the activity on click.
/// </summary>
public class BasicsSpanishActivity : MonoBehaviour
{
	private static readonly string BUNDLE_NAME = "BasicsUI";
	private static readonly string NON_VIDEO_PREFAB_NAME = "BasicsSpanishActivity";
    private static readonly string VIDEO_PREFAB_NAME = "BasicsSpanishVideo";
	
	private ActivityType m_type;
	
	[SerializeField]
	private UnityEngine.UI.Image m_activityIcon;

    [SerializeField]
    private TextMeshProUGUI m_activityName;

	[SerializeField]
	private GameObject m_loadingImage;
	private bool m_useLoadingImage;

	private string m_url;
	private BasicsSpanishActivitiesPayload.ActivityInfo m_info;

	[SerializeField]
	private bool m_centerActivityName = true;

	private enum ActivityType
	{
		VIDEO,
		NON_VIDEO_ACTIVITY
	}
		
	# region static methods
		
	/// <summary>
	/// Asynchronous: p_callback runs only if the prefab loads, so callers must not assume the tile
	/// exists after this returns.
	/// </summary>
	public static void Create(BasicsSpanishActivitiesPayload.ActivityInfo p_info, System.Action<BasicsSpanishActivity> p_callback)
	{
        bool isVideo = IsActivityVideo(p_info.m_type);
        string pName = isVideo ? VIDEO_PREFAB_NAME : NON_VIDEO_PREFAB_NAME;

        BundleStorage.instance.GetInstantiatedGameObject(
            BUNDLE_NAME,
            delegate (bool success, GameObject obj, CYDAVIK.Assets.V2.AssetBundleRequest request)
            {
                if (success)
                {
                    GameObject go = obj;

                    // Adds the component if the prefab lacks it, so serialized fields such as
                    // m_activityIcon and m_loadingImage would then be null.
                    if (!obj.GetComponent<BasicsSpanishActivity>())
                        obj.AddComponent<BasicsSpanishActivity>();

                    BasicsSpanishActivity activity = go.GetComponent<BasicsSpanishActivity>();
                    activity.m_type = isVideo ? ActivityType.VIDEO : ActivityType.NON_VIDEO_ACTIVITY;
                    activity.Init(p_info);

                    p_callback(activity);
                }
                else
                {
                    Debug.LogError($"Unable to load: {pName} prefab");
                }
            },
            pName
        );
    }

	#endregion

	// Sets up the cell's icon image and text
	void Init(BasicsSpanishActivitiesPayload.ActivityInfo p_info, bool p_useLoadingImage = true)
	{
		m_info = p_info;
		m_useLoadingImage = p_useLoadingImage;

		if (m_useLoadingImage)
		{
			// With the default true, m_loadingImage is used without a null check.
			m_loadingImage.SetActive(true);
		}
		else if (m_loadingImage != null)
		{
			m_loadingImage.SetActive(false);
		}

		// Set Text
		m_activityName.text = m_info.m_iconText;
		if (m_centerActivityName)
		{
			TextLeftAlignCentered.SetText(m_activityName);
		}

		// Load Image
		LoadIconImage(m_info.m_iconOriginal);

		// set rollover sounds
		BasicsSpanishButton button = GetComponent<BasicsSpanishButton>();
		if (button != null)
		{
			button.m_roSound = m_info.m_sound;
            button.m_isActivity = true;

            // The click handler is only attached if the button is interactable at creation; a
            // button enabled later stays without an activity action.
            if (button.interactable)
			{
				button.m_onClick = () => PlayActivity();
			}			
		}
	}

    private void PlayActivity()
	{
		// check to see if this is disabled
		UnityEngine.UI.Button button = GetComponent<UnityEngine.UI.Button>();
		if (button != null)
		{
			if (!button.interactable)
				return;
		}

		// Activity set, process it now
		ProcessActivity();
	}

	// process the activity and send the user to it
	private void ProcessActivity()
	{
		// notify Tracker LPM pressed an video/animation
		LandingPageIC.OnActivityWasClicked();

		// store off the activity info
		ActivityGroupInfo request = new ActivityGroupInfo()
		{
			m_description = m_info.m_description,
			m_icon = m_info.m_icon,
			m_iconText = m_info.m_iconText,
			m_id = m_info.m_id,
			m_name = m_info.m_name,
			m_sound = m_info.m_sound,
			m_type = m_info.m_type,
			m_url = m_info.m_url,
		};
			
		NavigationResolver.RequestActivity(request);
	}

	// load image for icon
	private void LoadIconImage(string p_iconPath)
	{
        // check to see where we are loading from since the Basic file contains the word artwork and we don't want to include that path
		if (p_iconPath.Contains("artwork"))
		{
			// Removes every occurrence of "artwork" anywhere in the path, not just a prefix.
			var imagePath = p_iconPath.Replace("artwork", string.Empty);
			p_iconPath = imagePath;
		}

		// get texture2d out of the url passed in
		string url = p_iconPath;
		
		LoadWebAssetRequest<Texture2DReadable> request = new LoadWebAssetRequest<Texture2DReadable>();
		request.m_url = url;
		request.m_callback = OnImageLoaded;

		WebServicesWrapper.instance.GetAsset(request);
	}

    // Called after the icon png has been loaded, sets the loaded icon as the sprite if success
    private void OnImageLoaded(bool success, Texture2DReadable texture, LoadWebAssetRequest<Texture2DReadable> request)
	{
		if (success)
		{
			SetIconSprite(Sprite.Create(texture.texture, new Rect(0, 0, texture.texture.width, texture.texture.height), request.m_pivot));
		}
		else
		{
			Debug.LogError("Activity " + m_activityName.text + " (id: " + m_info.m_id + ") sprite failed on load from url: " + request.m_url);
		}
	}

	// hide the Loading image. Do different activity types
	private void SetIconSprite(Sprite p_sprite)
	{
		// hide the loading image
		if (m_useLoadingImage && m_loadingImage)
		{
			m_loadingImage.SetActive(false);
		}

		// Non-video tiles need a NonVideoActivityIconLoader on the same object; video tiles only
		// set the sprite if an icon image is assigned.
		if (m_type == ActivityType.NON_VIDEO_ACTIVITY)
		{
			// set icon sprite
			var loader = GetComponent<NonVideoActivityIconLoader>();
			loader.LoadActivityImage(p_sprite);	
		}
		else if (m_activityIcon)
		{
			m_activityIcon.sprite = p_sprite;
		}
	}

	/// <summary>
	/// Returns true if the activity is "video", "animation" or "navigation" type
	/// </summary>
	public static bool IsActivityVideo(string p_type)
	{
		// Substring matching, so any type containing "nav", "video" or "animation" uses the video
		// prefab; a null type throws.
		return p_type.Contains("video") || p_type.Contains("animation") || p_type.Contains("nav");
	}

	private void OnDestroy()
	{
		BasicsSpanishButton button = GetComponent<BasicsSpanishButton>();
		if (button != null)
		{
			// Clears the click delegate so a pooled or late event cannot call PlayActivity on a
			// destroyed tile.
			button.m_onClick = null;
			button.onClick.RemoveAllListeners();
		}
	}
}
