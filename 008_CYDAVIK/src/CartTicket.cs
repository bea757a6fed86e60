/*
 * Shows one cart ticket's price and keeps a sibling CartTotal in step. Each price change is sent
 * to the total as a difference, and removal subtracts the whole amount, so the total stays the sum
 * of the ticket prices.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;

public class CartTicket : MonoBehaviour {
    private const string OPEN_ANIMATION = "TicketOpen";
    private const string CHANGE_ANIMATION = "TicketSwitch";

	private const string BASE_NAME = "Base";
	private const string TOTAL_TICKET_NAME = "TotalPrice";

	private Animation m_anim;
	private CartTotal m_cart;
	private GameObject m_base;
	private string m_snewPrice;
	private int m_inewPrice;
	private TextMeshProUGUI m_priceText;
    
    void OnDestroy()
    {
        CleanUp();
    }

    // Use this for initialization
    void Start() 
	{
		m_snewPrice = "0";
		m_inewPrice = 0;
		m_anim = transform.GetComponent<Animation>();
		m_base = transform.Find(BASE_NAME).gameObject;
		// Expects a sibling object named TotalPrice that carries CartTotal under the same parent.
		m_cart = transform.parent.Find(TOTAL_TICKET_NAME).GetComponent<CartTotal>();
		m_priceText = transform.Find(BASE_NAME + "/ItemPrice").GetComponentInChildren<TextMeshProUGUI>();
	}
	
	

	public void TicketPrice(string incomingPrice) 
	{
		// Only the change is forwarded: with 30 held and "50" incoming, the total receives 20.
		int oldPrice = m_inewPrice;
		m_snewPrice = incomingPrice; 
		m_inewPrice = m_snewPrice.ToInt();

		if(!m_base.activeSelf)
		{
			m_base.SetActive(true);
            m_anim.Play(OPEN_ANIMATION);
			if (m_priceText == null)
			{
				m_priceText = GetComponentInChildren<TextMeshProUGUI>();
			}
			m_priceText.text = m_snewPrice;
		}
		else
		{
			// When the ticket is already shown the text is left as it is; the switch animation
			// restarts and PriceSwitch writes the new price.
			m_anim.Stop();
			m_anim.Play(CHANGE_ANIMATION);
		}

		m_cart.TicketPrice(m_inewPrice-oldPrice);
	}


	public void RemovePrice()
	{
		// A ticket holding zero or less has nothing to subtract from the total.
		if(m_inewPrice <= 0)
		{
			Debug.Log("should Not be here but fail safe just in case");
			return;
		}

		m_cart.TicketPrice(-m_inewPrice);
		m_snewPrice = "0";
		m_inewPrice = 0;
		m_base.SetActive(false);
	}

	public void PriceSwitch(){
		m_priceText.text = m_snewPrice; 
	}

	public void AnimationFinish(){
		Debug.Log("anim finished");
	}

	private void CleanUp()
	{
		m_anim = null;
		m_cart = null;
		m_base = null;
		m_priceText = null;
	}
}
