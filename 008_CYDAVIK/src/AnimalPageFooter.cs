using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Empty component with no members.
/// </summary>
public class FooterManager :MonoBehaviour
{

}

/// <summary>
/// Holds the footer's buttons and images; UIFooterManager copies sprites from it.
/// </summary>
public class AnimalPageFooter : MonoBehaviour
{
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
    /// A MonoBehaviour constructor runs before any serialized field is assigned, so every
    /// referenced button and image must already be non-null here.
    /// </summary>
    public AnimalPageFooter(Sprite animationSprite, Sprite factSprite, Sprite soundsSprite, 
        Sprite bookSprite, Sprite gamesSprite, Sprite artActivitiesSprite, Sprite puzzlesSprite, Sprite musicSprite,
        Sprite backArrowSprite, Sprite forwardArrowSprite, Sprite animalSignSprite, Sprite footerBGSprite)
    {
        m_animationButton.image.sprite = animationSprite;
        m_factsButton.image.sprite = factSprite;
        m_soundsButton.image.sprite = soundsSprite;
        m_bookButton.image.sprite = bookSprite;
        m_gamesButton.image.sprite = gamesSprite;
        m_artActivitiesButton.image.sprite = artActivitiesSprite;
        m_puzzlesButton.image.sprite = puzzlesSprite;
        m_musicButton.image.sprite = musicSprite;
        m_backArrow.image.sprite = backArrowSprite;
        m_forwardArrow.image.sprite = forwardArrowSprite;
        m_animalSignBGImage.sprite = animalSignSprite;
        m_footerBGImage.sprite = footerBGSprite;
    }

}
