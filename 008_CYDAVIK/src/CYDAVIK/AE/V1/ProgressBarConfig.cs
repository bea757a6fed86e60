/*
 * References and layout constants for the spawned progress bar prefab, set in the inspector and
 * grouped under References and Consts headers.
 */
using CYDAVIK.Assessments.UI;
using UnityEngine;

namespace CYDAVIK.AE.V1
{
	public class ProgressBarConfig : MonoBehaviour
	{
		[Header("References")]
		[SerializeField] public RectTransform FullBar;
		[SerializeField] public GameObject Divider;
		[SerializeField] public RectTransform CenterFill;
		[SerializeField] public GameObject GoldStar;
		[SerializeField] public GameObject BlueStar;
		[SerializeField] public Sprite DividerGold;
		[SerializeField] public Sprite DividerFull;
		[SerializeField] public GameObject TopParentPersisted;
		[SerializeField] public GameObject BarParentToBeDisabled;
		[SerializeField] public RectTransform AvatarRoot;
		[SerializeField] public SpriteSheetAnimation AvatarAnimation;

		[Header("Consts")]
		[SerializeField] public float WidthCapLeft;
		[SerializeField] public float WidthCapRight;
		[SerializeField] public float WidthStarBuffer;
		/// <summary>
		/// Defaults for an 8-row by 9-column sheet, 72 cells in all; values set in the inspector
		/// replace them.
		/// </summary>
		[SerializeField] public int SpriteSheetRows = 8;
		[SerializeField] public int SpriteSheetCols = 9;
		[SerializeField] public int SpriteSheetRowWalkIndex = 5;
		[SerializeField] public int SpriteLookForwardFrame = 63;
	}
}
