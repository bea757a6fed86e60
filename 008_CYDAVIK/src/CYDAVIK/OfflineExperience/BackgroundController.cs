/*
 * Tweens a UI Image's colour and the colour of two particle systems to one of five preset palettes
 * chosen by a BACKGROUND_COLORS value, then passes that value to a LoadingThumbnailController
 * found in the scene. ChangeBackgroundColor looks the choice up in two parallel maps and starts
 * one tween for the Image and one for the particles. It also sets the particle systems' start
 * colours so later particles match. Awake must run first, because it fetches the Image and the
 * loading controller that every call uses.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using CYDAVIK;
using CYDAVIK.OfflineExperience;
using UnityEngine.UI;

namespace CYDAVIK.OfflineExperience
{
public class BackgroundController : MonoBehaviour {
    private readonly float TRANSITION_DURATION;
    private readonly float PARTICLE_TRANSITION_DURATION;

    private static Color MY_DOWNLOADS_COLOR = new Color32(150, 201, 245, 255);
    private static Color MY_FAVORITES_COLOR = new Color32(255, 243, 176, 255);
    private static Color MY_LESSONS_COLOR = new Color32(168, 243, 245, 255);
    private static Color RELATED_ACTIVITIES_COLOR = new Color32(169, 235, 204, 255);
    private static Color REORDER_MODE_COLOR = new Color32(174, 186, 252, 255);

    /// <summary>
    /// Particle tints use alpha 76 of 255, about 30 percent opacity, while the background colours
    /// above are opaque.
    /// </summary>
    private static Color MY_DOWNLOADS_PARTICLE_COLOR = new Color32(189, 223, 255, 76);
    private static Color MY_FAVORITES_PARTICLE_COLOR = new Color32(255, 255, 255, 76);
    private static Color MY_LESSONS_PARTICLE_COLOR = new Color32(230, 251, 255, 76);
    private static Color RELATED_ACTIVITIES_PARTICLE_COLOR = new Color32(223, 255, 240, 76);
    private static Color REORDER_MODE_PARTICLE_COLOR = new Color32(225, 230, 255, 76);

    private Image m_backgroundImage;
    [SerializeField] private ParticleSystem m_ParticleSystemA;
    [SerializeField] private ParticleSystem m_ParticleSystemB;
    /// <summary>
    /// Both maps need an entry for every value passed to ChangeBackgroundColor, because a key
    /// missing from either one makes the indexer throw KeyNotFoundException.
    /// </summary>
    private Dictionary<BACKGROUND_COLORS, Color> m_colorDic = new Dictionary<BACKGROUND_COLORS, Color> {
        { BACKGROUND_COLORS.MY_DONWLOADS, MY_DOWNLOADS_COLOR },
        { BACKGROUND_COLORS.MY_FAVORITES, MY_FAVORITES_COLOR },
        { BACKGROUND_COLORS.MY_LESSONS, MY_LESSONS_COLOR },
        { BACKGROUND_COLORS.RELATED_ACTIVITIES, RELATED_ACTIVITIES_COLOR },
        { BACKGROUND_COLORS.REORDER_MODE, REORDER_MODE_COLOR },
    };
    private Dictionary<BACKGROUND_COLORS, Color> m_particleColorDic = new Dictionary<BACKGROUND_COLORS, Color> {
        { BACKGROUND_COLORS.MY_DONWLOADS, MY_DOWNLOADS_PARTICLE_COLOR },
        { BACKGROUND_COLORS.MY_FAVORITES, MY_FAVORITES_PARTICLE_COLOR },
        { BACKGROUND_COLORS.MY_LESSONS, MY_LESSONS_PARTICLE_COLOR },
        { BACKGROUND_COLORS.RELATED_ACTIVITIES, RELATED_ACTIVITIES_PARTICLE_COLOR },
        { BACKGROUND_COLORS.REORDER_MODE, REORDER_MODE_PARTICLE_COLOR },
    };

    private LoadingThumbnailController m_loadingThumbnailController;

	// Use this for initialization
	void Awake () {
        m_backgroundImage = GetComponent<Image>();

        m_loadingThumbnailController = FindObjectOfType<LoadingThumbnailController>();
    }

    public void ChangeBackgroundColor(BACKGROUND_COLORS color)
    {
        DOTween.To(() => m_backgroundImage.color, x => m_backgroundImage.color = x, m_colorDic[color], TRANSITION_DURATION);
        // On each tween step the setter writes the interpolated colour into the live particles of
        // both systems. Particles already on screen therefore fade along with the background.
        DOTween.To(() => m_ParticleSystemA.startColor, x => {
            SetParticleSystemColor(m_ParticleSystemA, x);
            SetParticleSystemColor(m_ParticleSystemB, x);
        }, m_particleColorDic[color], PARTICLE_TRANSITION_DURATION);
        // Sets the colour for particles emitted from now on, since the tween above only recolours
        // particles that exist while it runs.
        m_ParticleSystemA.startColor = m_particleColorDic[color];
        m_ParticleSystemB.startColor = m_particleColorDic[color];
        SetLoadingIconColor(color);
    }

    private void SetParticleSystemColor(ParticleSystem p, Color c)
    {
        // Copies the live particles into a buffer, recolours the first count entries and writes
        // them back. When there are no live particles, the loop and the write-back change nothing.
        ParticleSystem.Particle[] parts = new ParticleSystem.Particle[p.particleCount];
        int count = p.GetParticles(parts);
        for (int i = 0; i < count; i++)
        {
            parts[i].startColor = c;
        }
        p.SetParticles(parts, count);
    }

    private void SetLoadingIconColor(BACKGROUND_COLORS color)
    {
        m_loadingThumbnailController.SetColor(color);
    }
}
}
