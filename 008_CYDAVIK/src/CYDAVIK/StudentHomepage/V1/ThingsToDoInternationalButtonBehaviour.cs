/*
 * A carousel button whose pages come from payload.m_thingsToDo. The dot count is the array length,
 * and each page index selects the entry whose background, character and navigation URLs are used.
 * Without that array the base values apply, except the background URL, which is then null.
 */
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.Core.V1.Utils;

using UnityEngine;

namespace CYDAVIK.StudentHomepage.V1
{
    public class ThingsToDoInternationalButtonBehaviour : MultiplyConditionsButtonBehaviour
    {
        public override bool isPayloadValid
        {
            get
            {
                return (payload != null && payload.m_thingsToDo != null);
            }
        }

        public override string navigationId
        {
            get
            {
                // The current carousel page indexes the array, so the view must be a
                // StudentHomepageScrollableButtonView and its page must stay below the array
                // length.
                return isPayloadValid ? payload.m_thingsToDo[(view as StudentHomepageScrollableButtonView).carouselCurrentPage].m_navigationUrl : base.navigationId;
            }
        }

        public override void Init(MarketLocation location)
        {
            base.Init(location);
        }

        public override int carouselDotNumber
        {
            get
            {
                return isPayloadValid ? payload.m_thingsToDo.Length : base.carouselDotNumber;
            }
        }

        public override string GetBackgroundImageUrl(int index)
        {
            if (isPayloadValid)
            {
                return payload.m_thingsToDo[index].m_background_path;
            }
            return null;
        }

        public override string GetCharacterImageUrl(int index)
        {
            if (isPayloadValid)
            {
                return payload.m_thingsToDo[index].m_character_path;
            }

            return base.GetCharacterImageUrl(index);
        }
    }
}
