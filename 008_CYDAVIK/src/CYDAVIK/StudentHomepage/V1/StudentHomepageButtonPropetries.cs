/*
 * Serialized settings asset for a homepage button: sprites for backgrounds and characters,
 * carousel and tap options, text, audio, analytics and navigation ids, plus the link type that
 * chooses how a click navigates.
 */
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Analytics.V1;

namespace CYDAVIK.StudentHomepage.V1
{
    public class StudentHomepageButtonPropetries : ScriptableObject
    {
        public List<Sprite> m_backgroundSprites;
        public List<Sprite> m_characterSprites;
        public List<Sprite> m_additionalBackdrounds;
        public List<CharacterSpriteWithOffset> m_additionalCharacters;
        public bool m_animateTap;
        public string m_ticketText;
        public int m_carouselDotNumber;
        public string m_audioID;
        public string m_analyticsId;
        public string m_navigationId;
        public string m_groupActivityName;
        public string m_navPendingId;
        public string m_jsonParams;
        public string m_gateNavigationURL;
        public AnalyticsEventTypeEnum m_eventType;
        public LinkType m_linkType;
    }
}
