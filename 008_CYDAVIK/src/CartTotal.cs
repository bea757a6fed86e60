/*
 * Keeps a running total of the ticket price differences it receives and shows it in its base
 * object, hiding the base whenever the total drops to zero or below.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;

public class CartTotal : MonoBehaviour {
    private const string OPEN_ANIMATION = "TotalTicketOpen";
    private const string CHANGE_ANIMATION = "TotalTicketSwitch";

	private const string BASE_NAME = "Base";
	private Animation m_anim;
	private GameObject m_base;
	private int m_newPrice;
	private TextMeshProUGUI m_priceText;
    
    void OnDestroy()
    {
        CleanUp();
    }


    // Use this for initialization
    void Start() 
	{
		m_newPrice = 0;
		m_base = transform.Find(BASE_NAME).gameObject;
		m_anim = GetComponent<Animation>();
		m_priceText = transform.Find(BASE_NAME+"/ItemPrice").GetComponent<TextMeshProUGUI>();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void TicketPrice(int incomingPrice) 
	{
		m_newPrice += incomingPrice;

		// A total at or below zero hides the display with no animation; for example, +30 then -30
		// leaves 0.
		if(m_newPrice<=0)
		{
			m_base.SetActive(false);
			return;
		}
		if(!m_base.activeSelf)
		{
			m_base.SetActive(true);
            m_anim.Play(OPEN_ANIMATION);
			if (m_priceText == null)
			{
				m_priceText = GetComponentInChildren<TextMeshProUGUI>();
			}
			// The text is written only when the display first opens; later changes replay the
			// switch animation and leave PriceSwitch to write the text.
			m_priceText.text = m_newPrice.ToString();
		}
		else
		{
			m_anim.Stop();
			m_anim.Play(CHANGE_ANIMATION);
		}
	}

	public void RemovePrice(int incomingPrice)
	{

	}

	public void PriceSwitch(){
		if (m_priceText == null)
		{
			m_priceText = GetComponentInChildren<TextMeshProUGUI>();
		}
		m_priceText.text = m_newPrice.ToString(); 
	}

	public void AnimationFinish(){
		Debug.Log("anim finished");
	}

	private void CleanUp()
	{
		m_anim = null;
		m_base = null;
		m_priceText = null;
	}
}
