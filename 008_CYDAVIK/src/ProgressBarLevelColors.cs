using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Responsable for showing different colors and outlines for the progress bar based on the value
/// </summary>
public class ProgressBarLevelColors : MonoBehaviour
{
    //-----------------------------
    // Editor Fields
    [SerializeField]
    private int m_currentLevel;
    [SerializeField]
    private Graphic m_colorFillGraphic;
    [SerializeField]
    private Image m_levelGraphic;
    [SerializeField]
    private Color32[] m_colors;
    [SerializeField]
    private Sprite[] m_sprites;

    //-----------------------------
    private void Awake()
    {
        //------------------
        // when setting the colors on a gameobject and then instantiating it 
        // this will preview the color and add the proper outline
        if (m_colorFillGraphic != null && m_levelGraphic != null)
        {
            SetLevel(m_currentLevel);
        }
    }

    //-----------------------------
    public void SetLevel(int level)
    {

        m_colorFillGraphic.color = m_colors[level];
        m_levelGraphic.sprite = m_sprites[level];
    }


}
