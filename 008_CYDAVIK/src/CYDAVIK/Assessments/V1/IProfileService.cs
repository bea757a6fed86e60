/*
 * Holds profile data: the family members, the current member, subscription data and avatar
 * textures. Family and avatar loads each report through their own loading stack, and an event
 * marks when the family data has loaded.
 */
using CYDAVIK.Assessments.V1.WebService.Payloads;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Assessments.V1
{
  public interface IProfileService
  {
    event Action FamilyDataLoaded;

        UserGetSubscriptionPayload SubscriptionData { get; }
    AssessmentFamilyMember CurrentMember { get; }
    List<AssessmentFamilyMember> AllMembers { get; }
    bool FamilyDataHasLoaded { get; }
    Texture2D UserAvatarSprite { get; }
    Texture2D UserAvatarSpriteSheet { get; }
    ILoadingStack AvatarLoading { get; }
    ILoadingStack FamilyDataLoading { get; }

    void Init();
    void LoadFamilyData();
    void ChangeProfile(string userId);

    /// <summary>
    /// The outcome of switching is reported through the bool callback.
    /// </summary>
    void SwitchMemberInShellToCurrentUser(Action<bool> callback);
  }
}
