/*
 * Loads the signed-in family's member list, tracks which member is current, and fetches that
 * member's avatar image and sprite sheet. LoadFamilyData starts a request whose response also
 * triggers the subscription request. The response picks the first member for parent accounts or
 * the account's own member otherwise, then raises FamilyDataLoaded. Selecting a member reloads
 * both textures, asks the shell to switch users when the member differs from the signed-in
 * account, and dispatches a member-changed command. Each request raises a loading stack, and its
 * callback lowers it on both success and failure; Init must run first so the stacks have the
 * indicator service.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.DalneTia.Models.UserDataPayload;
using CYDAVIK.DalneTia.Shell;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Assessments.V1.Commands;
using CYDAVIK.Assessments.V1.WebService.Payloads;
using CYDAVIK.Core.Utils.V2;
using CYDAVIK.IOC.V1.WebServices;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using CYDAVIK.StudentHomepage.V1;
using CYDAVIK.WebServices.V1;
using UnityEngine;
using CYDAVIK.IOC.V1.Assets;

namespace CYDAVIK.Assessments.V1
{
    public class ProfileService : IProfileService
    {
        public event Action FamilyDataLoaded;

	    public ILoadingStack FamilyDataLoading
	    {
		    get { return _familyDataLoading; }
	    }
		
        public ILoadingStack AvatarLoading
        {
            get { return _avatarLoading; }
        }

        public Texture2D UserAvatarSprite
        {
            get { return _userAvatarSprite; }
        }

        public Texture2D UserAvatarSpriteSheet
        {
            get { return _userAvatarSpriteSheet; }
        }
      
        public AssessmentFamilyMember CurrentMember
        {
            get { return _currentMember; }
        }

        public List<AssessmentFamilyMember> AllMembers
        {
            get { return _memberInfo; }
        }
      
        /// <summary>
        /// LoadFamilyData resets this to false, and it is set true only after a successful family
        /// response has been handled.
        /// </summary>
        public bool FamilyDataHasLoaded { get; private set; }

        public UserGetSubscriptionPayload SubscriptionData
        {
            get { return _subscriptionData; }
        }
        
        [Inject]
        private IAssessmentServicesWrapper _servicesWrapper;
        
        [Inject]
        private IRemoteAssetResolver _remoteAssetResolver;
        
        [Inject]
        private IWebServicesProvider _webServicesProvider;
        
        [Inject]
        private ICommandDispatcher _commandDispatcher;
              
        [Inject]
        private IAssessmentLoadingIndicatorService _loadingService;
        
        /// <summary>
        /// The avatar and sprite-sheet loads share this stack, so it stays raised until both
        /// pending image requests have called back.
        /// </summary>
        private readonly LoadingStack _avatarLoading = new LoadingStack();
        private readonly LoadingStack _familyDataLoading = new LoadingStack();
        
        private List<AssessmentFamilyMember> _memberInfo;
        private AssessmentFamilyMember _currentMember;
        private GetAssessmentFamilyPayload _familyInfo;
	    private UserGetSubscriptionPayload _subscriptionData;
        private Texture2D _userAvatarSprite;
        private Texture2D _userAvatarSpriteSheet;
        
        /// <summary>
        /// With no argument, or an empty one, the signed-in account's avatar is used.
        /// </summary>
        private void AvatarLoad(string avatar = "")
        {
            if (string.IsNullOrEmpty(avatar))
            {
                avatar = UserDataManager.instance.GetCurrentUser().m_avatar;
            }
            
            _avatarLoading.Add();
            
           // The avatar path is joined with a slash, so "a.png" becomes the cdn_root_url domain +
           // "/a.png". The sprite-sheet URL below is appended with no separator.
           _remoteAssetResolver.ResolveImage(_webServicesProvider.GetDomainWithKey("cdn_root_url") + "/" + avatar, OnAvatarImageLoaded);
        }

        private void OnAvatarImageLoaded(Texture2D texture)
        {
            // A missing texture keeps the previous avatar and still lowers the stack.
            if (texture == null)
            {
                CYDAVIKLog.LogWarning(AssessmentLogCat.Core, "missing avatar texture");
                _avatarLoading.Remove();
                return;
            }

            _userAvatarSprite = texture;
            GC.Collect();
            _avatarLoading.Remove();
        }
        
        private void SpriteSheetLoad(string url)
        {
            // Returns before raising the stack, so no Remove is owed and the old sprite sheet
            // stays.
            if (string.IsNullOrEmpty(url))
            {
                CYDAVIKLog.LogWarning(AssessmentLogCat.Core, "null sprite sheet url");
                return;
            }

            _avatarLoading.Add();
            
            _remoteAssetResolver.ResolveImage(_webServicesProvider.GetDomainWithKey("real_cdn_root_url") + url, OnSpriteSheetLoaded);
        }

        private void OnSpriteSheetLoaded(Texture2D texture)
        {
            if (texture == null)
            {
                CYDAVIKLog.LogWarning(AssessmentLogCat.Core, "null sprite sheet texture");
                _avatarLoading.Remove();
                return;
            }

            _userAvatarSpriteSheet = null;
            _userAvatarSpriteSheet = texture;
            _avatarLoading.Remove();
        }

        /// <summary>
        /// Uses the injected indicator service, so it has to run after injection and before the
        /// first load.
        /// </summary>
        public void Init()
        {
	        _avatarLoading.SetLoadingIndicatorService(_loadingService);
	        _familyDataLoading.SetLoadingIndicatorService(_loadingService);
        }
        
        public void ChangeProfile(string userId)
        {
            CYDAVIKLog.Log(AssessmentLogCat.Core, "Change Profile");
            
            // Selecting the member who is already current returns at once, with no reload and no
            // command. An id that matches no member leaves the current member unchanged, and the
            // reload below still runs for that member.
            foreach (var member in _memberInfo)
            {
                if (member.m_id == userId)
                {
                    if (_currentMember == member)
                    {
                        return;
                    }
                    _currentMember = member;
                    break;
                }
            }
            
            AvatarLoad(_currentMember.m_avatar);
            SpriteSheetLoad(_currentMember.m_avatar_sprite_sheet);
            
            // The null callback means the result of the shell switch is not reported back to this
            // call.
            SwitchMemberInShellToCurrentUser(null);
            
            _commandDispatcher.Dispatch<AssessmentFamilyMemberChangedCommand>(new AssessmentFamilyMemberChangedCommand());
        }

        public void LoadFamilyData()
        {
            FamilyDataHasLoaded = false;
            _familyDataLoading.Add();
            _servicesWrapper.AssessmentWebService.GetFamily(OnFamilyDataLoaded);
        }
        
        private void OnFamilyDataLoaded(CYDAVIKWebServicesResponse<GetAssessmentFamilyPayload> familyData)
        {
	        // The subscription is requested on every family response, including failed ones,
	        // before the response is checked.
	        GetUserSubscriptionInfo();
			
            // A failed response or a missing payload lowers the loading stack and stops here.
            if (familyData == null || !familyData.m_success || familyData.m_payload == null)
            {
                CYDAVIKLog.LogWarning(AssessmentLogCat.Core, "family data load failed");
                _familyDataLoading.Remove();
                return;
            }
            _familyInfo = familyData.m_payload;
            _memberInfo = _familyInfo.m_member_info;
	        
            AccountData account = UserDataManager.instance.GetCurrentUser();
	        // Parent accounts (matched case-insensitively) open on the first family member; any
	        // other account type opens on its own id.
	        if (LyricsExtensions.EqualsIgnoreCase(account.m_accountType, "parent"))
		        ChangeProfile(_memberInfo[0].m_id);
	        else
		        ChangeProfile(account.m_id);
	        
	        CYDAVIKLog.LogError(AssessmentLogCat.Core, account.m_firstname + " : " + account.m_id);

	        // The stack is lowered before FamilyDataLoaded fires, and FamilyDataHasLoaded is set
	        // only after the handlers return, so handlers still read it as false.
	        _familyDataLoading.Remove();
	        

	        if (FamilyDataLoaded != null)
	        	FamilyDataLoaded();

            FamilyDataHasLoaded = true;
        }

	    private void GetUserSubscriptionInfo()
	    {
		    _servicesWrapper.AssessmentWebService.GetUserSubscriptionInfo(OnSubscriptionDataLoaded);
	    }
	    
	    private void OnSubscriptionDataLoaded(CYDAVIKWebServicesResponse<UserGetSubscriptionPayload> response)
	    {
	    	// On failure the cached subscription is cleared and no SubscriptionDataLoaded command
	    	// is sent.
	    	if (response.m_success)
	    	{
				_subscriptionData = response.m_payload;
			    _commandDispatcher.Dispatch<SubscriptionDataLoaded>(new SubscriptionDataLoaded(_subscriptionData.IsSubscribed));
		    }
	    	else
	    	{
		    	_subscriptionData = null;
	    	}
	    }
	    
        public void SwitchMemberInShellToCurrentUser(Action<bool> callback)
        {
            Dictionary<string, string> userId = new Dictionary<string, string>();
            // Produces a JSON array of the member id and an empty string; id 42 gives ["42",""].
            userId.Add("arguments",
                "[" + '"' + CurrentMember.m_id + '"' + "," + '"' + string.Empty + '"' + "]");
            
            // The shell request is made only when the member differs from the signed-in account.
            // Otherwise the callback gets the cached subscription state right away, or false when
            // nothing is cached.
            if (UserDataManager.instance.GetCurrentUser().m_id != CurrentMember.m_id)
            {
                WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<UserDataModel>>("user_change", userId, response => OnChangeShellUser(response, callback), null, null, 2);
            }
            else
            {
                UserGetSubscriptionPayload subscription = _servicesWrapper.ProfileService.SubscriptionData;
                if (callback != null)
                {
                    callback(subscription != null && subscription.IsSubscribed);
                }
            }
        }

        private void OnChangeShellUser(CYDAVIKWebServicesResponse<UserDataModel> response, Action<bool> callback)
        {
            // Runs before the success check, so it happens for failed switches too.
            LastSessionControl.instance.ChangeUser();
            if (response.m_success)
            {
                if (response.m_payload != null && response.m_payload.m_userInfo != null)
                {
                    // The callback fires only on this fully successful path; on either failure it
                    // is never called.
                    UserDataManager.instance.UpdateUserDataModel(response.m_payload);
                    Shell.instance.Regenerate();

                    if (callback != null)
                    {
                        UserGetSubscriptionPayload subscription = _servicesWrapper.ProfileService.SubscriptionData;
                        callback(subscription != null && subscription.IsSubscribed);
                    }
                }
                else
                {
                    Debug.LogError("Change user fail payload is null");
                }
            }
            else
            {
                Debug.LogError("Change User fail");
            }
        }
    }
}
