/*
 * Tints one shared loading material with a three-color set chosen by screen area. Awake fills a
 * lookup from five area values to the color sets assigned in the inspector. SetColor then reads
 * one set and writes its three colors into the material's tint properties, so SetColor must not
 * run before Awake. Because the material is shared, every object that renders with it changes at
 * the same moment.
 */
using CYDAVIK.OfflineExperience.Data;
using CYDAVIK.UnityAudio.V1;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.OfflineExperience
{
    public class LoadingThumbnailController : MonoBehaviour
    {
        [SerializeField] private BACKGROUND_COLORS currentColor;

        [SerializeField] private Material m_sharedLoadingMaterial;

        [SerializeField] private RGB_Color_Collection myDownloadsColors;
        [SerializeField] private RGB_Color_Collection myFavoritesColors;
        [SerializeField] private RGB_Color_Collection myLessonsColors;
        [SerializeField] private RGB_Color_Collection relatedActivitiesColors;
        [SerializeField] private RGB_Color_Collection reorderModeColors;

        /// <summary>
        /// Filled in Awake. An area value with no entry makes SetColor throw KeyNotFoundException.
        /// </summary>
        private Dictionary<BACKGROUND_COLORS, RGB_Color_Collection> m_colorDictionary;

        void Awake()
        {
            UpdateDictionary();
        }

        public void SetColor(BACKGROUND_COLORS area)
        {
            RGB_Color_Collection colectionToUpdateWith = m_colorDictionary[area];

            UpdateColors(m_sharedLoadingMaterial, colectionToUpdateWith.m_rTint, colectionToUpdateWith.m_gTint, colectionToUpdateWith.m_bTint);
        }

        private void UpdateDictionary()
        {
            // A new dictionary is created on each call, so calling this again does not hit Add's
            // duplicate-key exception.
            m_colorDictionary = new Dictionary<BACKGROUND_COLORS, RGB_Color_Collection>();
            m_colorDictionary.Add(BACKGROUND_COLORS.MY_DONWLOADS, myDownloadsColors);
            m_colorDictionary.Add(BACKGROUND_COLORS.MY_FAVORITES, myFavoritesColors);
            m_colorDictionary.Add(BACKGROUND_COLORS.MY_LESSONS, myLessonsColors);
            m_colorDictionary.Add(BACKGROUND_COLORS.RELATED_ACTIVITIES, relatedActivitiesColors);
            m_colorDictionary.Add(BACKGROUND_COLORS.REORDER_MODE, reorderModeColors);
        }

        private void UpdateColors(Material m, Color rTint, Color gTint, Color bTint)
        {
            // The three colors go into the three tint slots in order. The shader must expose these
            // property names for the colors to show.
            m.SetColor("_TintAR", rTint);
            m.SetColor("_TintBG", gTint);
            m.SetColor("_TintCB", bTint);
        }
    }

    [Serializable]
    public class RGB_Color_Collection
    {
        public Color m_rTint;
        public Color m_gTint;
        public Color m_bTint;
    }
}
