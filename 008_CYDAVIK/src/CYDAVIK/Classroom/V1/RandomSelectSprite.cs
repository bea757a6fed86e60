/*
 * Picks a random sprite for the target image each time the object is enabled and remembers its
 * index for getRandomSelectedValue.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Classroom.V1
{
    public class RandomSelectSprite : MonoBehaviour
    {
        [SerializeField] private Sprite[] m_selectableSprites;
        [SerializeField] private Image m_targetImage;
        private int m_Random;

        public int getRandomSelectedValue()
        {
            return m_Random;
        }

        private void OnEnable()
        {
            // Without an image or sprites, the previous index is kept, which is 0 before the first
            // pick.
            if(m_targetImage != null && m_selectableSprites != null && m_selectableSprites.Length > 0)
            {
                m_Random = UnityEngine.Random.Range(0, m_selectableSprites.Length);
                m_targetImage.sprite = m_selectableSprites[m_Random];
            }
        }
    }
}
