/*
 * Keeps a scrollbar's handle invisible until the scrollbar moves, fades it in while scrolling and
 * fades it out afterward. A value change starts one coroutine on the Timing scheduler. Each frame,
 * that coroutine compares the value and size with the previous frame and adjusts the handle's
 * alpha until it reaches zero.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using MovementEffects;
using System.Collections.Generic;


[RequireComponent(typeof(Scrollbar))]
public class ScrollHide : MonoBehaviour
{
    Scrollbar m_scrollBar;
    Image m_handleImage;
    float dir;
    float sizeDif;
    float m_lastScrollValue;
    float m_lastScrollSize;
    bool m_isRunning;
	
	private void Awake()
    {
        m_scrollBar = GetComponent<Scrollbar>();

        if (m_scrollBar != null && m_scrollBar.handleRect != null)
        {
            m_scrollBar.onValueChanged.AddListener(OnScrollbarValueChanged);

            m_handleImage = m_scrollBar.handleRect.GetComponent<Image>();
			
			m_lastScrollValue = m_scrollBar.value;
			m_lastScrollSize = m_scrollBar.size;
			
			if(m_handleImage != null)
				m_handleImage.color = new Color (m_handleImage.color.r, m_handleImage.color.g, m_handleImage.color.b, 0f);
		}
    }
	
	private void OnDestroy()
	{
		m_scrollBar.onValueChanged.RemoveListener(OnScrollbarValueChanged);
	}
	
	void OnScrollbarValueChanged(float val)
	{
		dir = m_scrollBar.value - m_lastScrollValue;
		
		// The last value is updated only by the coroutine, so this compares against the value from
		// Awake or from the coroutine's final frame. m_isRunning keeps just one coroutine running.
		if(Mathf.Abs(dir) > .002f && !m_isRunning)
		{
			Timing.RunCoroutine(ColorCheck());	
		}
	}
	
	IEnumerator<float> ColorCheck()
	{
		m_isRunning = true;
		while(m_isRunning)
		{
			dir = m_scrollBar.value - m_lastScrollValue;
			sizeDif = m_scrollBar.size - m_lastScrollSize;
			// Alpha rises by 5 per second and falls by 1 per second, so a full fade in takes 0.2 s
			// and a full fade out takes 1 s.
			if(Mathf.Abs(dir) > .002f || Mathf.Abs(sizeDif) >= .005f )
			{
				m_handleImage.color = new Color (m_handleImage.color.r, m_handleImage.color.g, m_handleImage.color.b, m_handleImage.color.a + 5 * Time.deltaTime);
				if(m_handleImage.color.a > 1f)
				{
					m_handleImage.color = new Color (m_handleImage.color.r, m_handleImage.color.g, m_handleImage.color.b, 1f);
				}
				
			}
			else
			{
				m_handleImage.color = new Color (m_handleImage.color.r, m_handleImage.color.g, m_handleImage.color.b, m_handleImage.color.a - 1f * Time.deltaTime);
				if(m_handleImage.color.a < 0)
				{
					m_handleImage.color = new Color (m_handleImage.color.r, m_handleImage.color.g, m_handleImage.color.b, 0f);
					m_isRunning = false;
				}
			}
			
			m_lastScrollValue = m_scrollBar.value;
			m_lastScrollSize = m_scrollBar.size;
			yield return 0f;
		}
	}
}
