/*
 * Serializable settings for one homepage item. They cover background and character sprites, extra
 * backgrounds, offset characters, a tap animation flag, display text, audio and analytics ids, and
 * navigation data with its link type.
 */
using CYDAVIK.Analytics.V1;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.StudentHomepage.V1
{
    [Serializable]
    public struct StudentHomepageItemPropetries
    {
        public List<Sprite> m_backgroundSprites;
        public List<Sprite> m_characterSprites;
        public List<Sprite> m_additionalBackdrounds;
        public List<CharacterSpriteWithOffset> m_additionalCharacters;
        public bool m_animateTap;
        public string m_ticketText;
        public string m_buttonLabel;
        /// <summary>
        /// An int for the item's carousel dot.
        /// </summary>
        public int m_carouselDotNumber;
        public string m_audioID;
        public string m_analyticsId;
        public string m_navigationId;
        public string m_groupActivityName;
        public string m_navPendingId;
        public string m_jsonParams;
        public string m_gateNavigationURL;
        public AnalyticsEventTypeEnum m_eventType;
        /// <summary>
        /// Defaults to NONE, the zero value of LinkType.
        /// </summary>
        public LinkType m_linkType;
    }
}
