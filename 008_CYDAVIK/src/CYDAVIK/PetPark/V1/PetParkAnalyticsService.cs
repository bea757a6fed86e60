/*
 * Turns pet park user actions into analytics calls through the inherited AnalyticsWrapper helpers.
 * Page views build their url, area and page-detail strings from LINK_NAME_AREA, so a subclass that
 * overrides that property renames every page view at once. Interaction, mood, adoption, naming and
 * badge events put a pet SKU or member id into a key-value map and send it as a custom event named
 * "@petPark:" plus the action. Link clicks go through SendEventClick under the linkName key.
 */
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.Synapse.V1;
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.PetPark.V1.Interfaces;

namespace CYDAVIK.PetPark.V1 
{
    public class PetParkAnalyticsService : AnalyticsWrapper, IPetParkAnalyticsService
    {
        /// <summary>
        /// Keys and prefix shared by the custom events below; changing one renames that field or
        /// identifier in every event that uses it.
        /// </summary>
        private string _keyPetSku = "petSku";
        private string _keyPetInteraction = "interaction";
        private string _valuePetPark = "petPark";

        /// <summary>
        /// Virtual so a subclass can substitute its own area name; every page-view string below
        /// embeds this value, sometimes twice.
        /// </summary>
        public virtual string LINK_NAME_AREA
        {
            get
            {
                return "pet Park";
            }
        }

        //	GENERAL PET PARK ANALYTICS
        public virtual void SendPageViewPetArea()
        {
            // With the default area, url and area both become "member::pet Park" and the page
            // detail becomes "member::pet park::pet Park::pet Park main".
            string url = "member::" + LINK_NAME_AREA;
            string area = "member::" + LINK_NAME_AREA;
            string pageDetail = "member::pet park::" + LINK_NAME_AREA + "::" + LINK_NAME_AREA + " main";
            SendView(url, area, pageDetail);
        }

        public virtual void SendPageViewFirstPetModal()
        {
            string url = "member::" + LINK_NAME_AREA + "::adopt_pet";
            string area = "member::" + LINK_NAME_AREA;
            string pageDetail = "member::pet park::" + LINK_NAME_AREA + "::" + LINK_NAME_AREA + " adopt pet";
            SendView(url, area, pageDetail);
        }

        public virtual void SendPageViewActivityBadgeModal()
        {
            string url = "member::" + LINK_NAME_AREA + "::badge_progress";
            string area = "member::" + LINK_NAME_AREA;
            string pageDetail = "member::pet park::" + LINK_NAME_AREA + "::" + LINK_NAME_AREA + " badge progress";
            SendView(url, area, pageDetail);
        }

        public virtual void SendPageViewPetLevelUpModal()
        {
            string url = "member::" + LINK_NAME_AREA + "::new_badge";
            string area = "member::" + LINK_NAME_AREA;
            string pageDetail = "member::pet park::" + LINK_NAME_AREA + "::" + LINK_NAME_AREA + " pet park main";
            SendView(url, area, pageDetail);
        }

        public void InteractionStart(long petSku, string interactionType)
        {
            Dictionary<string, string> kvp = new Dictionary<string, string>();
            // Dictionary.Add throws on a duplicate key, so each key is added only once; a null
            // interactionType is stored as a null value.
            kvp.Add(_keyPetSku,petSku.ToString());
            kvp.Add(_keyPetInteraction, interactionType);
            string newUrl = "@" + _valuePetPark + ":interactionStart";
            SendCustom(kvp, newUrl);
        }

        public void InteractionComplete(long petSku, string interactionType)
        {
             Dictionary<string, string> kvp = new Dictionary<string, string>();
            kvp.Add(_keyPetSku,petSku.ToString());
            kvp.Add(_keyPetInteraction, interactionType);
            string newUrl = "@" + _valuePetPark + ":interactionComplete";
            SendCustom(kvp,newUrl);
        }

        //	PET PARK ANALYTICS

        public void SendMoodMeterFilled(long petSku)
        {
            // Sent as fillHeartMeter, which is distinct from the heartMeter identifier that
            // SendClickMoodMeter sends, so the two events stay separable.
            Dictionary<string, string> kvp = new Dictionary<string, string>();
            kvp.Add(_keyPetSku,petSku.ToString());
            string newUrl = "@" + _valuePetPark + ":fillHeartMeter";
            SendCustom(kvp, newUrl);
        }

        public virtual void SendClickMoodMeter(long petSku)
        {
            Dictionary<string, string> kvp = new Dictionary<string, string>();
            kvp.Add(_keyPetSku,petSku.ToString());
            string newUrl = "@" + _valuePetPark + ":heartMeter";
            SendCustom(kvp, newUrl);
        }

        public virtual void SendClickPettingPet(long petSku, string interactionType)
        {
            Dictionary<string, string> kvp = new Dictionary<string, string>();
            kvp.Add(_keyPetInteraction, interactionType);
            kvp.Add(_keyPetSku, petSku.ToString());
            string newUrl = "@" + _valuePetPark + ":pet";
            SendCustom(kvp, newUrl);
        }

        public virtual void SendAdoptPet(long petSku)
        {
            Dictionary<string, string> kvp = new Dictionary<string, string>();
            kvp.Add(_keyPetSku, petSku.ToString());
            string newUrl = "@" + _valuePetPark + ":adoptPet";
            SendCustom(kvp, newUrl);
        }

        public virtual void SendUpdateName(long petSku)
        {
            Dictionary<string, string> kvp = new Dictionary<string, string>();
            kvp.Add(_keyPetSku, petSku.ToString());
            string newUrl = "@" + _valuePetPark + ":updateName";
            SendCustom(kvp, newUrl);
        }

        /// <summary>
        /// Unlike the other events, this one keys on petMemberId and badgeLevel instead of the
        /// shared petSku key; the level string is sent as given.
        /// </summary>
        public virtual void SendBadgeEarned(long petMemberId, string petLevel)
        {
            Dictionary<string, string> kvp = new Dictionary<string, string>();
            kvp.Add("petMemberId", petMemberId.ToString());
            kvp.Add("badgeLevel", petLevel);
            string newUrl = "@" + _valuePetPark + ":badgeEarned";
            SendCustom(kvp, newUrl);
        }

        /// <summary>
        /// Wraps the name in a one-entry map under the inherited linkName key and sends it as a
        /// linkClick event with forceSend left false.
        /// </summary>
        public virtual void SendLinkClick(string linkName)
        {
            SendEventClick(new Dictionary<string, string>() { { LINK_NAME, linkName } });
        }

        /// <summary>
        /// This class holds nothing to release here; the method is virtual so a subclass can add
        /// its own teardown.
        /// </summary>
        public virtual void CleanUp()
        {
        }
    }
}
