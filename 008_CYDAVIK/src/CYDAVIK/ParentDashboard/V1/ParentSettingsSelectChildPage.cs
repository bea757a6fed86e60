/*
 * Builds a grid of profile cards from the family info API and keeps it current. Awake finds the
 * grid container, requests the family and registers for native back events. CreateButtons then
 * adds an All Users card, the child cards, an Add Child card while fewer than four members exist,
 * and the parent cards outside the CN market. Each later native back event re-requests the family,
 * and ReloadCards compares the existing cards with the response, inserting new accounts and
 * destroying vanished ones. Tapping a profile card stores it as the target child and navigates to
 * ParentSettings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Pages.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

namespace CYDAVIK.ParentDashboard.V1
{
    public class ParentSettingsSelectChildPage : BasePageWithParameters
    {
        private const string _childCardPrefabBaseName = "ChildTile";
        private const string _childListGridContainer = "Content/UIPanel/CenterPanel/GridPanelScrollView/Viewport/Content";

        private const string _getFamilyEndpoint = "user_get_family_info";
        private const string _assetsKey = "ParentsHome";
        private const string _parentType = "parent";
        /// <summary>
        /// Counts every family member, parents included; at this count or more, no Add Child card
        /// is created or kept.
        /// </summary>
        private const int _maxAccounts = 4;
        private Transform _childGridContainer;
        private string _prefabString = string.Empty;
        private Dictionary<string, System.Action> _childActions;
        private Dictionary<string, string> _audioAssets = new Dictionary<string, string>();
        /// <summary>
        /// Avatar Image components grouped by avatar URL, so a finished download fills every card
        /// showing that avatar.
        /// </summary>
        private readonly Dictionary<string, List<Image>> _imagePath = new Dictionary<string, List<Image>>();

        private GetFamilyPayload _getFamilyPayload;

        /// <summary>
        /// Empty ids are ignored. The target child is set at once, while the coroutine sends the
        /// navigation request three frames later.
        /// </summary>
        public void LoadWithProfile(string p_id)
        {
            if (string.IsNullOrEmpty(p_id) == false)
            {
                UserDataManager.instance.SetTargetChild(p_id);
                StartCoroutine(LoadWithProfileCoroutine());
                AnalyticsReceiver.instance.LogClickEvent("native parents:native settings:" + UserDataManager.instance.SelectedIsParentAsString + " profile settings");
            }
        }

        private IEnumerator LoadWithProfileCoroutine()
        {
            yield return null;
            yield return null;
            yield return null;
            Transmitter.instance.Send(new NavigationEventRequestedSC("ParentSettings", null, false));
        }

        /// <summary>
        /// The back listener is added here and removed only in OnDestroy, so it also fires while
        /// this page is disabled. The family request runs once per instance.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            _childActions = new Dictionary<string, System.Action>()
            {
                { "BackButton", OnBackPressed}
            };
            InitDataFromAPI();
            Transmitter.instance.AddListener<NativeBackButtonPressedSC>(HandleSC);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Transmitter.instance.RemoveListener<NativeBackButtonPressedSC>(HandleSC);
        }

        public void HandleSC(NativeBackButtonPressedSC command)
        {
            RefreshLoadedFamilyAccounts();
        }

        private void RefreshLoadedFamilyAccounts()
        {
            UserDataManager.instance.SetTargetChild(null);
            WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<GetFamilyPayload>>(_getFamilyEndpoint, null, ReloadCards);
        }

        /// <summary>
        /// Compares the grid with a fresh family list instead of rebuilding it. Example: with cards
        /// All Users, a, Add Child and a payload of a, b, a is kept, b is created at sibling index
        /// 2 ahead of Add Child, and Add Child stays because two members are under four.
        /// </summary>
        private void ReloadCards(CYDAVIKWebServicesResponse<GetFamilyPayload> response)
        {
            print(JsonConvert.SerializeObject(response));
            _getFamilyPayload = response.m_payload;
            _prefabString = _childCardPrefabBaseName + (QualityManager.GetDeviceType() == HandheldType.TABLET ? "_Tablet" : "_Phone");
            // Computed from the new payload before any card changes; parents count toward it.
            bool exceededAccounts = _getFamilyPayload.m_member_info.Count >= _maxAccounts;

            GameObject addChildButton = null;

            ChildCard[] cards = _childGridContainer.GetComponentsInChildren<ChildCard>();
            List<string> outOfDateAccountIds = new List<string>();
            foreach (var card in cards)
            {
                // The two fixed cards are never treated as stale accounts.
                if (card.AccountId == "ALL_USERS")
                {
                    continue;
                }
                else if (card.AccountId == "ADD_CHILD")
                {
                    addChildButton = card.gameObject;
                }
                else
                {
                    outOfDateAccountIds.Add(card.AccountId);
                }
            }

            // Starts at 1 because sibling 0 holds the All Users card. It advances for every
            // payload member, including skipped ones, so a new card lands at that member's list
            // position.
            int i = 1;
            foreach (var account in _getFamilyPayload.m_member_info)
            {
                if (outOfDateAccountIds.Contains(account.m_id))
                {
                    outOfDateAccountIds.Remove(account.m_id);
                }
                else if (account.m_type_of_user != _parentType || AppData.Market != MarketInfo.CN)
                {
                    // Children and parents alike are added here, except parents in the CN market,
                    // as in the initial build.
                    CreateUserAccountButton(account, i);
                }
                i++;
            }

            // Ids left here were on screen but absent from the response, so their cards are
            // destroyed.
            foreach (var accountId in outOfDateAccountIds)
            {
                foreach (var card in cards)
                {
                    if (card.AccountId == accountId)
                    {
                        Destroy(card.gameObject);
                    }
                }
            }

            if (exceededAccounts && addChildButton != null)
            {
                Destroy(addChildButton);
            }

        }

        private void SetObjectReferences()
        {
            if (_childGridContainer == null)
            {
                if (transform.Find(_childListGridContainer) is Transform childGridContainer)
                {
                    _childGridContainer = childGridContainer;
                }
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            UserDataManager.instance.SetTargetChild(null);

        }

        private void InitDataFromAPI()
        {

            SetObjectReferences();

            UserDataManager.instance.SetTargetChild(null);
            WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<GetFamilyPayload>>(_getFamilyEndpoint, null, CreateButtons);

        }

        private void CreateButtons(CYDAVIKWebServicesResponse<GetFamilyPayload> response)
        {
            _getFamilyPayload = response.m_payload;
            // Must be set before any CreateChildCard call, which loads the prefab by this name;
            // tablets and phones get different tiles.
            _prefabString = _childCardPrefabBaseName + (QualityManager.GetDeviceType() == HandheldType.TABLET ? "_Tablet" : "_Phone");

            // Creation order fixes the initial sibling order, as no positions are passed.
            CreateAllUsersButton();
            CreateChildAccountButtons();
            if (_getFamilyPayload.m_member_info.Count < _maxAccounts)
                CreateAddChildButton();
            CreateParentAccountButton();
        }

        private void CreateAllUsersButton()
        {
            var cardScript = CreateChildCard();
            // ALL_USERS reaches LoadWithProfile like any account id, so it is set as the target
            // child too.
            cardScript.Init("All Users", "ALL_USERS", LoadWithProfile);
        }

        private void CreateChildAccountButtons()
        {
            foreach (FamilyMember member in _getFamilyPayload.m_member_info)
            {
                if (member != null && member.m_type_of_user == "child")
                    CreateUserAccountButton(member);
            }
        }

        public void LoadAddChild(string p_id)
        {
            AnalyticsReceiver.instance.LogClickEvent("native parents:native settings:native add child");
            ParentWebviewPopupLoader.instance.Load(ParentWebviewPopupLoader.ParentWebviewPopups.ADD_CHILD);
        }

        private void CreateAddChildButton()
        {
            var cardScript = CreateChildCard();
            cardScript.Init("Add Child", "ADD_CHILD", LoadAddChild);
        }

        private void CreateParentAccountButton()
        {
            if (AppData.Market == MarketInfo.CN)
            {
                return;
            }
            foreach (FamilyMember member in _getFamilyPayload.m_member_info)
            {
                if (member != null && member.m_type_of_user == _parentType)
                    CreateUserAccountButton(member);
            }
        }

        /// <summary>
        /// A listPosition of -1 appends the card at the end of the grid.
        /// </summary>
        private void CreateUserAccountButton(FamilyMember account, int listPosition = -1)
        {
            var childCardScript = CreateChildCard(listPosition);
            childCardScript.Init(account.m_firstname, account.m_id, LoadWithProfile);
            if (account.m_type_of_user == _parentType)
                childCardScript.ShowParentIcon();

            Image iconImage = childCardScript.UserAvatarIcon;
            // Example: a CDN root of R and an avatar of x.png give the URL R/x.png.
            string url = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnRootUrl) + "/" + account.m_avatar;
            // Each card still issues its own request, and every completed request for a URL
            // updates all Images registered under it.
            if (_imagePath.ContainsKey(url))
            {
                _imagePath[url].Add(iconImage);
            }
            else
            {
                _imagePath.Add(url, new List<Image> { iconImage });
            }

            var loadRequest = new LoadWebAssetRequest<Sprite>
            {
                m_url = url,
                m_callback = GetAssetCallback,
            };

            WebServicesWrapper.instance.GetAsset(loadRequest);
        }

        private ChildCard CreateChildCard(int listPosition = -1)
        {
            GameObject childCard = Instantiate(Resources.Load(_prefabString) as GameObject);
            // Passing false keeps the prefab's local layout instead of its world position.
            childCard.transform.SetParent(_childGridContainer, false);

            if (listPosition != -1)
            {
                childCard.transform.SetSiblingIndex(listPosition);
            }

            // The ChildCard component is added at runtime to each new card, and ReloadCards later
            // finds the grid's cards by it.
            ChildCard childCardScript = childCard.AddComponent<ChildCard>();
            return childCardScript;
        }

        private void GetAssetCallback(bool isSucess, Sprite loadedSprite, LoadWebAssetRequest<Sprite> loadRequestResponse)
        {
            if (isSucess)
            {
                // Responses for a URL that was never registered are ignored.
                if (_imagePath.TryGetValue(loadRequestResponse.m_url, out var avatarImages))
                {
                    foreach (var avatarImage in avatarImages)
                    {
                        avatarImage.sprite = loadedSprite;
                    }

                }
            }
            else
            {
                Debug.Log("Avatar not found");
            }
        }

        protected override void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
        {
            if (_childActions.TryGetValue(child.name, out var action))
            {
                pointerEventHandler.OnTapAction += action;
            }
        }

        private void PreloadAudioButtons()
        {
            // The indicator is hidden before the null check, so it is hidden even when no asset
            // map was loaded.
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);

            if (_audioAssets == null)
            {
                Debug.LogError("Couldn't load audio assets for My Tickets. No audio will play");
                return;
            }
        }

        protected override void OnReceivedData(CYDAVIKWebServicesResponse<GetAssetsPayload> data)
        {

            if (data.m_payload != null)
            {
                var assetList = data.m_payload;
                _audioAssets = assetList.m_assets[_assetsKey];
            }
            else
            {
                Debug.LogError("Could not download assets list from GetAssets, using key: " + _assetsKey);
            }

            PreloadAudioButtons();
        }

        private void OnBackPressed()
        {
            // Clears the target child, then requests navigation to ParentDashHome without
            // parameters.
            UserDataManager.instance.SetTargetChild(null);
            Transmitter.instance.Send(new NavigationEventRequestedSC("ParentDashHome", null, false));
        }

    }
}
