/*
 * Holds references to the footer's ten buttons and two background images, along with twelve
 * sprites that Awake writes onto them in a fixed order. FooterManager is an empty MonoBehaviour.
 * Only the constructor with parameters fills the sprite array. When the array stays null, Awake
 * leaves every sprite as the Inspector set it.
 */
using UnityEngine;
using UnityEngine.UI;

public class FooterManager :MonoBehaviour
{

}

public class AnimalPageFooter : MonoBehaviour
{
    /// <summary>
    /// These fields are public so that UIFooterManager.UpdateFooterUI can read each control's
    /// current sprite from this footer.
    /// </summary>
    public Button m_animationButton;
    public Button m_factsButton;
    public Button m_soundsButton;
    public Button m_bookButton;
    public Button m_gamesButton;
    public Button m_artActivitiesButton;
    public Button m_puzzlesButton;
    public Button m_musicButton;
    public Button m_backArrow;
    public Button m_forwardArrow;
    public Image m_animalSignBGImage;
    public Image m_footerBGImage;

    /// <summary>
    /// A MonoBehaviour constructor runs before any serialized field is assigned, so the
    /// sprites are kept here and applied to the buttons and images in Awake.
    /// </summary>
    public AnimalPageFooter(Sprite animationSprite, Sprite factSprite, Sprite soundsSprite, 
        Sprite bookSprite, Sprite gamesSprite, Sprite artActivitiesSprite, Sprite puzzlesSprite, Sprite musicSprite,
        Sprite backArrowSprite, Sprite forwardArrowSprite, Sprite animalSignSprite, Sprite footerBGSprite)
    {
        // Each sprite's index here must match the index Awake reads for the same control. For
        // example, index 8 is the back arrow and index 11 is the footer background.
        m_pendingSprites = new Sprite[] { animationSprite, factSprite, soundsSprite, bookSprite, gamesSprite,
            artActivitiesSprite, puzzlesSprite, musicSprite, backArrowSprite, forwardArrowSprite,
            animalSignSprite, footerBGSprite };
    }

    private Sprite[] m_pendingSprites;

    private void Awake()
    {
        // The array is null unless the constructor with sprites ran. In that case the early return
        // keeps the Inspector-assigned sprites. The constructor always builds twelve entries,
        // matching indices 0 to 11 below.
        if (m_pendingSprites == null) return;
        m_animationButton.image.sprite = m_pendingSprites[0];
        m_factsButton.image.sprite = m_pendingSprites[1];
        m_soundsButton.image.sprite = m_pendingSprites[2];
        m_bookButton.image.sprite = m_pendingSprites[3];
        m_gamesButton.image.sprite = m_pendingSprites[4];
        m_artActivitiesButton.image.sprite = m_pendingSprites[5];
        m_puzzlesButton.image.sprite = m_pendingSprites[6];
        m_musicButton.image.sprite = m_pendingSprites[7];
        m_backArrow.image.sprite = m_pendingSprites[8];
        m_forwardArrow.image.sprite = m_pendingSprites[9];
        m_animalSignBGImage.sprite = m_pendingSprites[10];
        m_footerBGImage.sprite = m_pendingSprites[11];
    }

}
