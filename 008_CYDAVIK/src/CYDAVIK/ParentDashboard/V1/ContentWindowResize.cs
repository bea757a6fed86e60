/*
 * Holds several small UI behaviours that resize or toggle dashboard elements. ContentWindowResize
 * divides the center panel's height into a fixed number of grid rows and scales the rows once more
 * than PeekAfterCount active children exist. For a vertical group it instead sets a fixed top
 * padding. ParentDashboardLocalizationCheckForElement disables its object at start unless the flag
 * for the current market is set. TextDrivenLayoutWidth copies a text's preferred width into a
 * LayoutElement after a short delay. ButtonAnimatorController fires animator triggers from a
 * coroutine, which first waits on isAnimatorInitialized and clears m_isAnimating when the
 * animation settles.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.Analytics.V1;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

/// <summary>
/// Also runs in the editor, so resizing the rect there recalculates the layout too.
/// </summary>
[ExecuteInEditMode]
public class ContentWindowResize : MonoBehaviour
{	
	private LayoutGroup m_layoutGroup;
	private RectTransform m_contentWindow;
	public RectTransform m_centerPanelRectTransform;
	private float m_LayoutHeight;
	private float m_newContentWindowHeight;
	
	private GridLayoutGroup m_GridLayoutGroup;
	private VerticalLayoutGroup m_VerticalLayoutGroup;

	public int PeekAfterCount = 6;
	public int PhoneNumberOfRows = 3;
	public int TabletNumberOfRows = 2;
	
	public float PhoneDefaultPeekMultiplier = 0.93f;
	public float Phone3by2PeekMultiplier = 1.25f;
	public float TabletDefaultPeekMultiplier = 0.885f;

	private int m_topPadding;
	private float m_gridCellHeight;

	/// <summary>
	/// Written at the start of each CalculateHeight and read only for the phone aspect-ratio test
	/// below.
	/// </summary>
	private float m_prevScreenWidth = 0;
	private float m_prevScreenHeight = 0;
	
	protected void OnRectTransformDimensionsChange()
		
	{ CalculateHeight(); }

	public void CalculateHeight()
	{
		m_prevScreenWidth = Screen.width;
		m_prevScreenHeight = Screen.height; 
		if (m_layoutGroup == null)
		{
			m_layoutGroup = GetComponent<LayoutGroup>();
		}
		
		if (m_contentWindow == null)
		{
			m_contentWindow = GetComponent<RectTransform>();
		}

		// This only logs; the height read on the next line still needs the panel to be assigned.
		if (m_centerPanelRectTransform == null)
		{
			Debug.LogError("Attach the center panel rectTransform");
		}
		
		m_newContentWindowHeight = m_centerPanelRectTransform.rect.height;


		m_LayoutHeight = m_newContentWindowHeight;
		
		
		// Any device type other than PHONE uses the tablet row count.
		var numberOfRows = QualityManager.GetDeviceType() == HandheldType.PHONE ? PhoneNumberOfRows : TabletNumberOfRows;

		if (m_layoutGroup is GridLayoutGroup)
		{
			m_GridLayoutGroup = (GridLayoutGroup)m_layoutGroup;
			// Spacing is needed only between rows, hence rows minus one. Example: a 600-high panel
			// with 20 spacing and 3 rows gives (600 - 20 * 2) / 3 = 186.67.
			m_gridCellHeight = (m_LayoutHeight - m_GridLayoutGroup.spacing.y * (numberOfRows - 1)) / numberOfRows;

			// Example: a 1080x1680 phone has a ratio of 0.643, inside the 0.61 to 0.69 band, so
			// 186.67 becomes 233.3. Other phones give 173.6, and a tablet multiplies by 0.885.
			if (m_contentWindow.ChildCountActive() > PeekAfterCount)
			{
				if(QualityManager.GetDeviceType() == HandheldType.PHONE && m_prevScreenWidth / m_prevScreenHeight > 0.61f && m_prevScreenWidth / m_prevScreenHeight < 0.69f)//3 by 2 screen ratio 
				{
					m_gridCellHeight = m_gridCellHeight * Phone3by2PeekMultiplier; 
				}
				else if(QualityManager.GetDeviceType() == HandheldType.PHONE) //screen ratios that aren't 3 by 2
				{
					m_gridCellHeight = m_gridCellHeight * PhoneDefaultPeekMultiplier;
				}
				else if(QualityManager.GetDeviceType() == HandheldType.TABLET)//Pad
				{
					m_gridCellHeight = m_gridCellHeight * TabletDefaultPeekMultiplier;
				}
			}

			// Only the cell height changes; the width set in the grid is kept.
			m_GridLayoutGroup.cellSize = new Vector2(m_GridLayoutGroup.cellSize.x, m_gridCellHeight);
		}
		else if (m_layoutGroup is VerticalLayoutGroup)
		{
			m_VerticalLayoutGroup = (VerticalLayoutGroup)m_layoutGroup;
			m_topPadding = 33;

			// Only the top padding is replaced; the left, right and bottom values are carried
			// over.
			m_VerticalLayoutGroup.padding = new RectOffset(m_VerticalLayoutGroup.padding.left, m_VerticalLayoutGroup.padding.right, m_topPadding, m_VerticalLayoutGroup.padding.bottom);
		}
	}
}



namespace CYDAVIK.ParentDashboard.V1
{
public class ParentDashboardLocalizationCheckForElement : MonoBehaviour
{
    public bool US = false;
    public bool CN = false;
    public bool JP = false;
    public bool KR = false;
    public bool TW = false;

    private bool _shouldShow = false;

    /// <summary>
    /// The market is checked once, at Start. A market outside the five cases leaves _shouldShow
    /// false, which hides the object.
    /// </summary>
    private void Start()
    {
        CheckMarket();
    }

    private void CheckMarket()
    {
        switch (AppData.Market)
        {
            case MarketInfo.US:
                if (US)
                {
                    _shouldShow = true;
                }

                break;
            case MarketInfo.CN:
                if (CN)
                {
                    _shouldShow = true;
                }

                break;
            case MarketInfo.JP:
                if (JP)
                {
                    _shouldShow = true;
                }

                break;
            case MarketInfo.KR:
                if (KR)
                {
                    _shouldShow = true;
                }

                break;

            case MarketInfo.TW:
                if (TW)
                {
                    _shouldShow = true;
                }

                break;
        };

        gameObject.SetActive(_shouldShow);
    }
}
}

public class TextDrivenLayoutWidth : MonoBehaviour
{
	public TMPro.TextMeshProUGUI m_text;

	void Start()
	{
		if( m_text != null )
		{
			// Invoke looks Init up by name, so renaming that method silently stops the width
			// update.
			Invoke("Init", 0.1f);
		}
	}

	private void Init()
	{
		// Needs a LayoutElement on the same object.
		LayoutElement le = GetComponent<LayoutElement> ();
		le.preferredWidth = m_text.preferredWidth;
	}
}

public class ButtonAnimatorController : MonoBehaviour
{
	[SerializeField]
	protected Animator m_animator;
	protected bool m_isAnimating;

	/// <summary>
	/// Same as SetMainAnimTrigger but takes any animator and can jump to a state's end instead of
	/// triggering. An empty trigger name does nothing.
	/// </summary>
	public void SetTrigger(Animator anim, string triggerName, bool playAnim = true)
	{
		if( anim == null )
		{
			Debug.LogError("Animator not set on ButtonAnimatorController for gameObject " + gameObject.name );
			return;
		}

		if( !string.IsNullOrEmpty( triggerName ) )
		{
			StartCoroutine(TriggerCoroutine(anim, triggerName, playAnim));
			m_isAnimating = true;
		}
	}

	public void SetMainAnimTrigger(string triggerName)
	{
		if( m_animator == null )
		{
			Debug.LogError("Animator not set on ButtonAnimatorController for gameObject " + gameObject.name );
			return;
		}

		if( !string.IsNullOrEmpty( triggerName ) )
		{
			StartCoroutine(TriggerCoroutine(m_animator, triggerName));
			m_isAnimating = true;
		}
	}

	/// <summary>
	/// Waits until the animator is initialized, then either sets the trigger or, when playAnim is
	/// false, jumps to the end of the matching base-layer state. It falls back to the trigger if no
	/// such state exists. It finally waits out any transition before clearing m_isAnimating.
	/// </summary>
	public IEnumerator TriggerCoroutine(Animator anim, string triggerName, bool playAnim = true)
	{
		if( !anim.isInitialized )
		{
			yield return new isAnimatorInitialized(anim);
		}

		if (playAnim)
		{
			anim.SetTrigger(triggerName);
		}
		else
		{
			//< Find animator clip with the matching name under "Base Layer"
			var playedControllerName = false;
			if (anim.HasState(0, Animator.StringToHash(triggerName)))
			{
				// Layer 0 at normalized time 1 places the state at its final frame rather than
				// playing it through.
				anim.Play(triggerName, 0, 1);
				playedControllerName = true;
			}

			if (!playedControllerName)
			{
				anim.SetTrigger(triggerName);
			}
		}

		// The wait ends as soon as the transition finishes or the state reaches its end.
		while (anim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1 && anim.IsInTransition(0))
		{
			yield return null;
		}

		m_isAnimating = false;
	}

	/// <summary>
	/// An empty hook for subclasses; the base class does nothing on click.
	/// </summary>
	public virtual void OnClicked()
	{}
}

/// <summary>
/// Keeps a coroutine waiting while the animator reports it is not initialized. A null animator
/// keeps it waiting indefinitely.
/// </summary>
public class isAnimatorInitialized : CustomYieldInstruction
{
    private Animator _anim;
    
    public isAnimatorInitialized(Animator anim) 
    {
            _anim = anim;
    }

    public override bool keepWaiting
    {
            get
            {
                bool returnValue = true;
                
                if (_anim != null)
                {
                    returnValue = !_anim.isInitialized;
                }

                return returnValue;
            }
    }
}
