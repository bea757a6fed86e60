/*
 * Holds the pet park state built from a get-info payload. PetParkModel.Populate replaces the
 * active pet and copies the interaction, next-activity and badge data. PetInfo keeps one pet's
 * values, which can later be changed in place through UpdateCurrentPetValues, and raises
 * ValuesUpdated afterwards. InteractionInfo copies the payload's interaction collections into new
 * containers.
 */
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.PetPark.V1.Interfaces;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.PetPark.V1
{
    public class PetParkModel : IPetParkModel
    {
        public PetParkModel()
        {
            //do nothing
        }

        /// <summary>
        /// Unlike the other properties, this one has a public setter.
        /// </summary>
        public INextActivityInfo NextActivityInfo { get; set; }

        public IPetInfo ActivePet { get; private set; }

        public IInteractionInfo InteractionInfo { get; private set; }

        public IBadgeInfo BadgeInfo { get; private set; }

        public bool DidLearnActivity { get; private set; }

        public void Populate(IPetParkGetInfoPayload payload)
        {
            // The previous pet is cleaned up and replaced, never reused, so each call starts from
            // a new PetInfo.
            if (ActivePet != null)
            {
                ActivePet.CleanUp();
                ActivePet = null;
            }
            ActivePet = new PetInfo();
            ActivePet.Populate(payload.ActivePet);

            InteractionInfo = new InteractionInfo(payload.InteractionInfo);

            NextActivityInfo = payload.NextActivityInfo.Copy();

            BadgeInfo = payload.BadgeInfo.Copy();

            DidLearnActivity = payload.DidLearnInteraction;
        }

        public void CleanUp()
        {
            if (ActivePet != null)
            {
                ActivePet.CleanUp();
                ActivePet = null;
            }
        }
    }

    public class PetInfo : IPetInfo
    {
        public PetInfo()
        {
            //do nothing
        }

        public event System.Action ValuesUpdated;

        public long PetItemId { get; private set; }

        public long Sku { get; private set; }

        public int MoodMeterValue { get; private set; }

        public Dictionary<string, string> MoodInfo { get; private set; }

        public string PetExpression { get; private set; }

        public IPetBadgeInfo BadgeInfo { get; private set; }

        public IAnimationInfo AnimationInfo { get; private set; }

        public string GivenName { get; set; }

        public void Populate(IPetInfoPayload payload)
        {
            PetItemId = payload.PetId;

            Sku = payload.Sku;

            MoodMeterValue = payload.MoodInfo.HearMeterValue;

            // New dictionary, so later changes to the payload's mood map do not reach this pet.
            MoodInfo = new Dictionary<string, string>(payload.MoodInfo.InteractionMoods);

            // string.Copy throws on null, so the payload's expression and given name must be set.
            PetExpression = string.Copy(payload.MoodInfo.Expression);

            BadgeInfo = payload.BadgeInfo.Copy();

            AnimationInfo = payload.AnimationInfo.Copy();

            GivenName = string.Copy(payload.GivenName);
        }

        /// <summary>
        /// A null moodInfo or badgeInfo, or an empty expression, keeps the current value; the meter
        /// value is always overwritten. The moodInfo passed in is stored as given rather than
        /// copied.
        /// </summary>
        public void UpdateCurrentPetValues(Dictionary<string, string> moodInfo, int moodMeterValue, string petExpression,
            IPetBadgeInfo badgeInfo)
        {
            if (moodInfo != null)
            {
                MoodInfo = moodInfo; 
            }

            MoodMeterValue = moodMeterValue;

            if (string.IsNullOrEmpty(petExpression) == false)
            {
                PetExpression = petExpression; 
            }

            if (badgeInfo != null)
            {
                BadgeInfo = badgeInfo; 
            }

            // Fires after every call, even when only the meter value changed.
            ValuesUpdated?.Invoke();
        }

        public void CleanUp()
        {
            //do nothing
        }
    }

    public class InteractionInfo : IInteractionInfo
    {
        public InteractionInfo(IInteractionInfoPayload payload)
        {
            // New containers hold the same entry objects as the payload, so only adding or
            // removing entries is independent of it.
            Interactions = new Dictionary<string, IInteractionInfoData>(payload.Interactions);

            CommonAudio = new Dictionary<string, string>(payload.CommonAudio);

            InteractionTypes = new string[payload.InteractionTypes.Length];

            payload.InteractionTypes.CopyTo(InteractionTypes, 0);
        }

        public Dictionary<string, IInteractionInfoData> Interactions { get; private set; }

        public Dictionary<string, string> CommonAudio { get; private set; }

        public string[] InteractionTypes { get; private set; }
    }
}
