/*
 * Builds and drives one subject-page activity button from an ActivityGroupInfo. Create
 * instantiates the prefab under a parent, and Initialize fills the base button's info with the
 * icon URL, label and sound. OnSetVisible starts the icon download only once the button is shown.
 * A star badge reflects the play count: it is taken straight from the source data when known, or
 * arrives later through the source's receivedPlayCount delegate. ClearActivity detaches that
 * handler so a reused button stops reacting to its previous source.
 */
using CYDAVIK.Pages.V1;
using CYDAVIK.Classroom.V1;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Text;
using CYDAVIK.Core.V1.Audio;
using System;

namespace CYDAVIK.Classroom.SubjectPage
{
    public class ActivityButton : ScrollingActivityButton<ActivityGroupInfo>
	{
		private const string VISIBILITY_BOX = "CullingArea";
		/// <summary>
		/// Resource path the prefab is loaded from in Create, so the prefab must sit under a
		/// Resources folder with this name.
		/// </summary>
		private const string PREFAB_NAME = "SubjectPageActivityButton";

		[SerializeField]
		private GameObject m_group;

		/// <summary>
		/// Serializable placement of one icon, editable in the inspector; Type defaults to OTHERS
		/// when not set.
		/// </summary>
		[System.Serializable]
		public class ActivityIconTransformInfo
		{
			public UnityEngine.Vector3 Position;
			public UnityEngine.Vector2 Size;
			public ActivityIconType  Type = ActivityIconType.OTHERS;
		}

		public enum ActivityIconType
		{
			BOOK = 0,
			SONG,
			CHANTS,
			OTHERS
		}

		/// <summary>
		/// Last known play count; the source uses -1 or less to mean the count has not arrived yet.
		/// </summary>
		private int m_plays;
		private bool m_hasPlaysCount;
		private ActivityGroupInfo m_playCountSource;

		private Sound playableSound;

		[SerializeField]
		private Image m_starImage;
        [SerializeField]
        private TMPro.TextMeshProUGUI m_starLabel;

        [SerializeField]
        protected List<Sprite> m_starSprites = new List<Sprite> ();

        /// <summary>
        /// Minimum play count for each star sprite index; SetStarCount takes the last index whose
        /// threshold the count reaches, which with ascending values is the highest threshold met.
        /// </summary>
        [SerializeField]
        protected int[] m_starLevels = new int[] { 0, 1, 2, 3 };

        public float Height { get; private set; }
        public Rect Rect { get; private set; }

		/// <summary>
		/// Names of every ActivityIconType value, filled by the first Awake and then shared by all
		/// buttons.
		/// </summary>
		private static string[] s_activityTypes;

        public Action<int> receivedPlayCount;

		protected override void Awake ()
		{
			base.Awake ();

			if (s_activityTypes == null)
			{
				ActivityIconType[] activityValues = (ActivityIconType[]) Enum.GetValues (typeof (ActivityIconType));
				if (activityValues.Length > 0)
				{
					s_activityTypes = new string[ activityValues.Length ];
					for (int i = 0;i < activityValues.Length;++i)
					{
						s_activityTypes[i] = activityValues[i].ToString ();
					}
				}
			}

			//Set the initial image alpha value to 0, therefore invisible.
			if (m_buttonImage != null)
            {
                RemoveSprite(m_buttonImage);
                m_buttonImage.color = Color.clear;
            }

            // The label stays empty until SetStarCount receives a positive count.
            m_starLabel.text = string.Empty;

            // Rect and Height are captured once here from the prefab layout; nothing in this class
            // recomputes them if the layout changes later.
            RectTransform rectTransform = transform as RectTransform;
            Rect = rectTransform.rect;
            Height = Rect.height;
		}

		protected override void OnDestroy ()
		{
			base.OnDestroy ();

			// Drops the serialized sprite references before clearing, so the destroyed button
			// holds none of them.
			for (int i = 0;i < m_starSprites.Count;++i)
			{
				m_starSprites [i] = null;
			}

			m_starSprites.Clear ();
		}

		/// <summary>
		/// Loads the prefab from Resources, instantiates it and parents it with worldPositionStays
		/// false so it keeps its prefab-local layout. Every failure logs an error and returns null,
		/// so callers must check the result.
		/// </summary>
		public static ActivityButton Create (Transform parent)
		{
			GameObject obj = Resources.Load<GameObject> (PREFAB_NAME);
			if (obj == null)
			{
				Debug.LogError ("Original prefab load failed!");
				return null;
			}

			GameObject activityIcon = GameObject.Instantiate (obj);
			if (activityIcon == null)
			{
				Debug.LogError ("Instantiate GroupActivityIcon prefab failed!");
				return null;
			}

			activityIcon.transform.SetParent (parent, false);

			ActivityButton groupActivityIcon = null;
			groupActivityIcon = activityIcon.GetComponent<ActivityButton>();
			if (groupActivityIcon == null)
			{
				Debug.LogError ("GroupActivityIcon prefab is corrupted");
				return null;
			}

			return groupActivityIcon;
		}

		/// <summary>
		/// Overload taking icon placements; it forwards only sourceData and iconUrlRoot to the
		/// two-argument Initialize.
		/// </summary>
		public void Initialize (ActivityGroupInfo sourceData, ActivityIconTransformInfo[] infos, string iconUrlRoot)
		{
			Initialize (sourceData, iconUrlRoot);
		}

		public void Initialize (ActivityGroupInfo sourceData, string iconUrlRoot)
		{
			if (sourceData != null)
			{
				// A count above -1 is already known and shown at once; otherwise the badge waits
				// for the source to call OnPlayCountReceived.
				m_plays = sourceData.m_playCount;
                if (m_plays > -1)
                {
                    SetStarCount(m_plays);
                }
                else
                {
                    // The handler is added to the source's own delegate so the source invokes
                    // OnPlayCountReceived; this button keeps a copy and the source to unsubscribe.
                    sourceData.receivedPlayCount += OnPlayCountReceived;
                    receivedPlayCount = sourceData.receivedPlayCount;
                    m_playCountSource = sourceData;
                }
			}

			// The group object is hidden on every initialization, including when a button is
			// reused.
			if (m_group != null && m_group.activeSelf == true)
			{
				m_group.SetActive (false);
			}

			// Init GroupActivityButton fields
			ActivityButtonInfo<ActivityGroupInfo> buttonInfo = new ActivityButtonInfo<ActivityGroupInfo> ();
			buttonInfo.m_info = sourceData;
			// The full URL is root + "/" + icon file, e.g. root "icons" and m_icon "a.png" give
			// "icons/a.png"; a root already ending in "/" yields "//".
			StringBuilder iconUrlBuilder = new StringBuilder (100);
			iconUrlBuilder.Append (iconUrlRoot);
			iconUrlBuilder.Append ("/");
			iconUrlBuilder.Append (sourceData.m_icon);
			buttonInfo.m_fullIconUrl = iconUrlBuilder.ToString ();
			buttonInfo.m_labelText = sourceData.m_iconLabel;
			buttonInfo.m_fullSoundUrl = sourceData.m_sound;
			// Init receives the assembled info; the icon itself is fetched later in OnSetVisible,
			// not here.
			Init (buttonInfo);
		}

        /// <summary>
        /// Runs when the source reports its count; stores it and redraws the badge.
        /// </summary>
        private void OnPlayCountReceived(int count)
        {
            m_plays = count;

            SetStarCount(m_plays); 
        }

        /// <summary>
        /// With levels {0,1,2,3}, count 2 meets indices 0 to 2 and gives level 2, count 7 gives 3,
        /// and count 0 or a negative count leaves level 0. The result is then capped at the last
        /// sprite, so with three sprites level 3 uses index 2.
        /// </summary>
        public void SetStarCount(int count)
        {
            StringBuilder sb = new StringBuilder(count > 0 ? count.ToString().Length : 1);
            sb.Append(count.ToString());
            m_starLabel.text = count > 0 ? sb.ToString() : string.Empty;

            int level = 0;
            for (int i = 0; i < m_starLevels.Length; i++)
            {
                if (count >= m_starLevels[i])
                {
                    level = i;
                }
            }

            if (level >= m_starSprites.Count)
            {
                level = m_starSprites.Count - 1;
            }

            if (m_starImage != null)
            {
                m_starImage.sprite = m_starSprites[level];
            }
        }

		protected override void OnSetVisible ()
		{
			// Lazy icon load: it starts only after Init has run, only while no icon is loaded, and
			// never while a download is already running.
			if (m_iconLoaded == false &&
				m_downloadingIcon == false &&
				m_initialized == true)
			{
				DownloadIconViaHTTP (m_info.m_fullIconUrl);
			}
		}

		/// <summary>
		/// Unsubscribes from the source's and the copied delegate so a recycled button ignores late counts.
		/// </summary>
		public override void ClearActivity ()
        {
            if (m_playCountSource != null)
            {
                m_playCountSource.receivedPlayCount -= OnPlayCountReceived;
                m_playCountSource = null;
            }
            receivedPlayCount -= OnPlayCountReceived;

			base.ClearActivity ();
		}
	}
}
