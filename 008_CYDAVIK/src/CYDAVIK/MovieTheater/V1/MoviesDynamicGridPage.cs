/*
 * Builds a tabbed video grid from two bundled JSON files and animates it. Awake instantiates the
 * theatre UI. CreateStaticButtons then labels and colours one header toggle per tab and fills the
 * matching container with a play-all button plus one button per video, each of which downloads its
 * own icon. Update slides the header along an eased curve driven by the ScrollHandle drag
 * direction, and it starts the current tab's pop-in once the UI becomes active. Toggling a tab
 * hides the other tabs and replays the pop-in.
 */
using CYDAVIK.Core.Utils.V2;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.Pages.V1;
using CYDAVIK.UI.V1;
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
namespace CYDAVIK.MovieTheater.V1
{
	public class MoviesDynamicGridPage : BasePage
	{
		/// <summary>
		/// Holds one list per tab, in the same order as the header toggles and the container
		/// children; element 0 of each list is the play-all button.
		/// </summary>
		private List<List<ThumbnailButton>> m_buttonsList;
		private GameObject m_theatreScrollPrefab;
		private GameObject m_theatreItemPrefab;
		private GameObject m_wrapper;
		private Vector3 m_startPositionContainer = Vector3.zero;
		private RectTransform m_header;
		private Transform m_theatreScroll;
		private Transform m_theatreScroolContainer;
		private ScrollHandle m_scrollHandler;
		private ToggleGroup m_toggleGroup;
		private Scrollbar m_scrollBar;
		/// <summary>
		/// Set when the first pop-in starts, so Update starts it only once.
		/// </summary>
		private bool m_isStart = false;
		private int m_currentId;
		/// <summary>
		/// Progress of the header slide in seconds, kept within [0, m_duration].
		/// </summary>
		private float m_currentTime;
		private float m_startValue = 0f;
		/// <summary>
		/// The last non-zero slide direction: 1 moves toward m_endPos and -1 moves back to
		/// m_startPos.
		/// </summary>
		private float m_lastDir = 0f;
		private Vector3 m_startPos = Vector3.zero;
		private Vector3 m_endPos = new Vector3(0f, 100f, 0f);
		private float m_duration = 1f;
		private float m_endValue = 1f;
		private float m_minAnimationTime = 0.25f;
		private float m_maxAnimationTIme = 0.9f;
		private string m_url = "https://www.kidslearning.example/";
		/// <summary>
		/// One colour per tab, so there can be at most four tabs.
		/// </summary>
		private Color[] m_color = new Color[] {

												new Color(105f / 255f, 131f / 255f, 12f / 255f),
												new Color(125f / 255f, 12f / 255f, 108f / 255f),
												new Color(207f / 255f, 126f / 255f, 16f / 255f),
												new Color(25f / 255f, 84f / 255f, 186f / 255f)
											 };

		/// <summary>
		/// The Find paths must exist in the MovieTheaterScrollUI prefab. The first container's
		/// local position is saved so that every tab can be reset to it when shown.
		/// </summary>
		protected override void Awake()
		{
            Debug.Log(Application.persistentDataPath);
            m_buttonsList = new List<List<ThumbnailButton>>();
			m_theatreScrollPrefab = Resources.Load("MovieTheaterScrollUI") as GameObject;
			m_theatreItemPrefab = Resources.Load("TheatreItem") as GameObject;
			GameObject theatreObj = Instantiate(m_theatreScrollPrefab, Vector3.zero, Quaternion.identity);
			m_theatreScroll = theatreObj.transform.Find("Content/MovieTheater/ScreenTarget/NavigationUI/TheatreScroll");
			m_wrapper = m_theatreScroll.parent.gameObject;
			m_theatreScroll.localScale = Vector3.one;
			m_scrollHandler = m_theatreScroll.gameObject.AddComponent<ScrollHandle>();
			m_scrollHandler.scrollbarImages.Add(m_theatreScroll.Find("Scrollbar").GetComponent<Image>());
			m_scrollHandler.scrollbarImages.Add(m_theatreScroll.Find("Scrollbar").Find("Sliding Area").Find("Handle").GetComponent<Image>());
			m_header = m_theatreScroll.Find("Header").Find("StaticItems").GetComponent<RectTransform>();
			m_toggleGroup = m_header.GetComponent<ToggleGroup>();
			m_scrollBar = m_theatreScroll.Find("Scrollbar").GetComponent<Scrollbar>();
			m_theatreScroolContainer = m_theatreScroll.transform.Find("Mask");
			m_startPositionContainer = m_theatreScroolContainer.GetChild(0).localPosition;
			CreateStaticButtons();
		}
		private void Update()
		{
			AnimateStaticButtons();
			AnimateDynamicButtons();
		}

		private void AnimateDynamicButtons()
		{
			if (m_isStart)
				return;

			if (m_wrapper.gameObject.activeInHierarchy)
			{
				m_isStart = true;
				StartCoroutine(AnimateItems(m_currentId));
			}
		}

		/// <summary>
		/// Makes tab id the ScrollRect content and resets it to the saved start position. It then
		/// scales the tab's first twelve buttons from zero to one, each over its own random time
		/// between 0.25 and 0.9 seconds. The loop ends once every coefficient is clamped at 1,
		/// which makes their sum equal the count. The tab needs at least twelve buttons.
		/// </summary>
		private IEnumerator AnimateItems(int id)
		{
			yield return new WaitForEndOfFrame();
			var rectTransform = m_theatreScroolContainer.GetChild(id).GetComponent<RectTransform>();
			m_theatreScroll.GetComponent<ScrollRect>().content = rectTransform;
			rectTransform.localPosition = m_startPositionContainer;
			rectTransform.gameObject.SetActive(true);
			List<float> cofs = new List<float>();
			List<float> durations = new List<float>();
			int itemsForAnim = 12;


			for (int i = 0; i < itemsForAnim; i++)
			{
				cofs.Add(0f);
				float duration = Random.Range(m_minAnimationTime * 100f, m_maxAnimationTIme * 100f) / 100f;
				durations.Add(duration);
			}

			while (cofs.Sum() < cofs.Count)
			{
				for (int i = 0; i < itemsForAnim; i++)
				{
					cofs[i] += (Time.deltaTime / durations[i]);
					cofs[i] = Mathf.Min(1f, cofs[i]);
					m_buttonsList[id][i].transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, cofs[i]);
				}
				yield return new WaitForEndOfFrame();
			}
			yield return null;
		}

		/// <summary>
		/// Moves the header between y 0 and y 100 over m_duration. The early return keeps the
		/// header parked at the start unless the drag delta is positive. It also keeps it parked at
		/// the end unless the drag delta is negative or the scrollbar value is 0. A scrollbar value
		/// of 0 forces the direction back toward the start.
		/// </summary>
		private void AnimateStaticButtons()
		{
			if (m_header.localPosition == m_startPos && (m_scrollHandler.scrollDir == 0f || m_scrollHandler.scrollDir == -1f) ||
				m_header.localPosition == m_endPos && (m_scrollHandler.scrollDir == 0f || m_scrollHandler.scrollDir == 1f) && m_scrollBar.value > 0f)
				return;

			if (m_scrollBar.value == 0f)
			{
				m_lastDir = -1f;
			}
			else
			{
				if (m_scrollHandler.scrollDir != 0f)
				{
					m_lastDir = m_scrollHandler.scrollDir;
				}
			}

			if (m_lastDir > 0)
				m_currentTime += Time.deltaTime;
			else
				if (m_lastDir < 0)
				m_currentTime -= Time.deltaTime;


			m_currentTime = Mathf.Max(0f, m_currentTime);
			m_currentTime = Mathf.Min(m_duration, m_currentTime);

			// Backward runs read the curve from the other end, so one m_currentTime value maps to
			// one position. At 0.25 going forward, t is 0.25, the easing gives 0.0625, and y is
			// 6.25. Going backward, t is 0.75, the easing gives 0.9375 measured from the end, and
			// y is also 6.25.
			var t = m_currentTime;
			if (m_lastDir < 0f)
			{
				t = m_duration - t;
			}

			float coefficient;
			if (t == 0)
				coefficient = 0f;
			else
				if (t == 1f)
				coefficient = 1f;
			else
				coefficient = CalculateValueByEasing(t, m_startValue, m_endValue, m_duration);


			Vector3 pos;
			if (m_lastDir > 0f)
				pos = Vector3.Lerp(m_startPos, m_endPos, coefficient);
			else
				pos = Vector3.Lerp(m_endPos, m_startPos, coefficient);

			m_header.localPosition = pos;
		}

		/// <summary>
		/// Cubic ease-in-out, where t is elapsed time, b the start, c the change and d the
		/// duration. The second half mirrors the first; with d 1 and c 1, t 0.25 gives 0.0625 and t
		/// 0.5 gives 0.5.
		/// </summary>
		private float CalculateValueByEasing(float tP, float bP, float cP, float dP)
		{
			tP /= dP / 2f;
			if (tP < 1) return cP / 2f * tP * tP * tP + bP;
			tP -= 2f;
			return cP / 2f * (tP * tP * tP + 2f) + bP;
		}

		/// <summary>
		/// Tab i uses header child i, colour i and container child i, and every tab is built from
		/// the same theatrebuttons JSON.
		/// </summary>
		public void CreateStaticButtons()
		{
			var staticButtonsStruct = LoadStaticFromJson();

			var items = staticButtonsStruct.payload.navigationNodes[0].childNodes;

			for (int i = 0; i < items.Count; i++)
			{
				var itemLabel = items[i].navigationNodeLabel;
				var child = m_header.GetChild(i);
				child.GetComponent<Toggle>().onValueChanged.AddListener(OnValueChanged);
				child.Find("LabelText").GetComponent<TextMeshProUGUI>().text = itemLabel;
				child.GetComponent<Image>().color = m_color[i];
				string json = (Resources.Load("jsons/theatrebuttons") as TextAsset).text;
				CreateMovieSelectionMenu(m_color[i], m_theatreScroolContainer.GetChild(i), json);
			}
		}

		/// <summary>
		/// Responds only when a toggle turns on. It makes the active toggle's index current,
		/// replays that tab's pop-in and hides every other tab's container.
		/// </summary>
		public void OnValueChanged(bool val)
		{
			if (val)
			{
				Toggle tog = m_toggleGroup.ActiveToggles().FirstOrDefault();
				Transform t = tog.transform;

				for (int i = 0; i < m_header.childCount; i++)
				{
					var itemWrapper = m_theatreScroolContainer.GetChild(i).gameObject;

					if (m_header.GetChild(i).Equals(t))
					{
						m_currentId = i;
						StartCoroutine(AnimateItems(m_currentId));
					}
					else
						itemWrapper.SetActive(false);
				}
			}
		}

		/// <summary>
		/// Adds the play-all button first, with no buttonInfo, followed by one ORDINARY button per
		/// id in activityIds order. Ids missing from activityInfo are logged and skipped. The icons
		/// load asynchronously, and the container height is set at the end.
		/// </summary>
		public void CreateMovieSelectionMenu(Color playAllColor, Transform container, string json)
		{
			m_buttonsList.Add(new List<ThumbnailButton>());
			ButtonsInfo data = this.LoadObjectFromJson(json);
			int activitiCount = data.activityIds.Count;
			GameObject item = InstantiateItem(container);
			item.transform.Find("Text").GetComponent<Text>().text = "Play All Videos";
			var comp = item.AddComponent<ThumbnailButton>();
			comp.mvDynGridMenu = this;
			m_buttonsList[m_buttonsList.Count - 1].Add(comp);
			comp.type = ThumbnailButton.ButtonType.PLAY_ALL;
			item.transform.Find("Image").GetComponent<Image>().color = playAllColor;

			for (int i = 0; i < activitiCount; i++)
			{
				if (data.activityInfo.ContainsKey(data.activityIds[i]))
				{
					ButtonStructure bs = data.activityInfo[data.activityIds[i]];
					GameObject tempItem = InstantiateItem(container);
					Image tiTmnbImage = tempItem.transform.Find("Image").GetComponent<Image>();
					tiTmnbImage.material = null;
					Text tiNameText = tempItem.transform.Find("Text").GetComponent<Text>();
					var thumbnailButton = tempItem.AddComponent<ThumbnailButton>();
					thumbnailButton.mvDynGridMenu = this;
					var btnInfo = new MovieButtonInfo(tiTmnbImage, tiNameText, bs);
					thumbnailButton.buttonInfo = btnInfo;
					thumbnailButton.type = ThumbnailButton.ButtonType.ORDINARY;
					tiNameText.text = bs.iconText;
					m_buttonsList[m_buttonsList.Count - 1].Add(thumbnailButton);
					StartCoroutine(LoadAndSetSprite(btnInfo));
				}
				else
					Debug.LogError("Activity didn't find by id!");
			}

			AdjustContainer(m_buttonsList.Count - 1, container);
		}

		/// <summary>
		/// SetParent keeps the world position, so the local scale is reset to one afterwards.
		/// </summary>
		private GameObject InstantiateItem(Transform container)
		{
			GameObject go = Instantiate(m_theatreItemPrefab, Vector3.one, Quaternion.identity);
			go.transform.SetParent(container);
			go.transform.localScale = Vector3.one;
			return go;
		}

		/// <summary>
		/// The icon url is m_url plus the icon path from the JSON; the downloaded sprite replaces
		/// the button's image.
		/// </summary>
		private IEnumerator LoadAndSetSprite(MovieButtonInfo btnInfo)
		{
			var url = m_url + btnInfo.buttonStruct.icon;
			using (WWW www = new WWW(url))
			{
				yield return www;
				btnInfo.areaImage.sprite = www.CreateSprite(false, new Vector2(0.5f, 0.5f));
				yield return null;
			}
		}

		/// <summary>
		/// Height is cellHeight times (rows plus 3), plus rows times spacing.x, where rows is count
		/// divided by constraintCount, rounded up. For example, 13 buttons in 4 columns with
		/// 200-pixel cells and 20 spacing give 4 rows and a height of 200 times 7 plus 80, which is
		/// 1480.
		/// </summary>
		private void AdjustContainer(int id, Transform container)
		{
			GridLayoutGroup layout = container.GetComponent<GridLayoutGroup>();
			float spacing = layout.spacing.x;
			float cellHeight = layout.cellSize.y;
			float rowsCount = Mathf.Ceil((float)m_buttonsList[id].Count * 1f / layout.constraintCount);
			float overallHeight = cellHeight * (rowsCount + 3) + (rowsCount * spacing);
			RectTransform rt = layout.transform.GetComponent<RectTransform>();
			rt.sizeDelta = new Vector2(rt.sizeDelta.x, overallHeight);
		}

		private StaticButtonsStructure LoadStaticFromJson()
		{
			TextAsset jsonFile = Resources.Load("jsons/statictheatrebuttons") as TextAsset;
			StaticButtonsStructure data = JsonConvert.DeserializeObject<StaticButtonsStructure>(jsonFile.text);
			return data;
		}

		private ButtonsInfo LoadObjectFromJson(string json)
		{
			ButtonsInfo data = JsonConvert.DeserializeObject<ButtonsInfo>(json);
			return data;
		}

		/// <summary>
		/// Collects the url of each video button in the current tab in display order; the play-all
		/// button is skipped because its buttonInfo is null.
		/// </summary>
		public string[] GetVideosIds()
		{
			List<string> ids = new List<string>();
			for (int i = 0; i < m_buttonsList[m_currentId].Count; i++)
			{
				if (m_buttonsList[m_currentId][i].buttonInfo != null)
				{
					ids.Add(m_buttonsList[m_currentId][i].buttonInfo.buttonStruct.url);
                }
            }
             return ids.ToArray();
		}
	}
}
