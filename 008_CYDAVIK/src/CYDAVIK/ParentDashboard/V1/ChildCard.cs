/*
 * Shows one entry of a parent dashboard list: a display name, one of three icon containers, and a
 * button that reports the card's account id. Init first looks up child objects by fixed paths
 * under the card, keeping each one it finds, then stores the name, id and callback. It then picks
 * the visible icon container from the id and wires the button. Two reserved ids select the "all
 * users" and "add child" containers instead of the avatar. A click passes the stored id to the
 * callback, but only when both are set.
 */
using CYDAVIK.Analytics.V1;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.ParentDashboard.V1
{
public class ChildCard : MonoBehaviour {

        /// <summary>
        /// Stays empty until Init receives a non-empty id; while empty, clicks are ignored and
        /// ShowIconContainer treats the card as an ordinary account with the avatar shown.
        /// </summary>
        private string _accountId = string.Empty;
        public string AccountId
        {
            get { return _accountId; }
        }

        /// <summary>
        /// Paths are relative to this card's transform and are resolved with transform.Find, so
        /// renaming or moving these children in the prefab leaves the matching field null.
        /// </summary>
        private const string _displayNamePath = "TextContainer/Text";
        private const string _userAvatarIconPath = "IconContainer/UserAvatarOutline/UserAvatarMask/UserAvatarIcon";
        private const string _userAvatarIconContainerPath = "IconContainer/UserAvatarOutline";
        private const string _allUsersIconContainerPath = "IconContainer/AllUsers";
        private const string _addChildIconContainerPath = "IconContainer/AddChild";
        private const string _parentIconPath = "ParentIcon";

        private Text _displayName;
        private Image _userAvatarIcon;
        public Image UserAvatarIcon
        {
            get { return _userAvatarIcon; }
        }

        private GameObject _userAvatarIconContainer;
        private GameObject _allUsersIconContainer;
        private GameObject _addChildIconContainer;
        private TextToTranslate_ParentDashboard_NotTMP _textToTranslate;

        private GameObject _parentIcon;
		
		/// <summary>
		/// Null or empty arguments leave the earlier value in place, so a repeated Init can update
		/// only some fields. Lookups must run first because every later step reads the fields they
		/// fill, and the id must be stored before ShowIconContainer reads it.
		/// </summary>
		public void Init(string displayName, string accountId, Action<string> onClickedCallback)
		{
			GetObjectReferences();

			if (!string.IsNullOrEmpty(displayName) && _displayName != null)
			{
	            _displayName.text = displayName;
			}
			
			if (_textToTranslate != null)
			{
				_textToTranslate.RefreshDumpKeyAndTranslate();
			}

			if (!string.IsNullOrEmpty(accountId)) 
			{
	            _accountId = accountId;
			}
			
			if (onClickedCallback != null)
			{
                _onButtonClickedCallback = onClickedCallback;
			}
			
            ShowIconContainer();
			// The click listener is registered only once, so re-initialising a card calls the
			// callback once per click.
			RegisterButton();
			// Unlike the guarded assignment above, this step needs a Text at _displayNamePath. It
			// runs last, so it truncates whatever the label holds after the earlier steps.
			_displayName.text = TruncateText.WithElipsis(_displayName);
		}
		
		private void GetObjectReferences()
		{
			//The next check is done individually due to testAccounts (which doesn't have a user)
			//reusing the same Prefab. So the check must be granular
			if (_userAvatarIcon == null)
			{
	            var userAvatarIcon = transform.Find(_userAvatarIconPath);
	            if (userAvatarIcon != null)
	            {
	                _userAvatarIcon = userAvatarIcon.GetComponent<Image>();
	            }
            }

            // A lookup that finds nothing leaves the field null, so the next Init tries it again.
            if(_displayName == null)
			{
                var displayName = transform.Find(_displayNamePath);
                if (displayName != null)
                {
                    _displayName = displayName.GetComponent<Text>();
                }
            }

            if (_userAvatarIconContainer == null)
			{
				_userAvatarIconContainer = GetChild(_userAvatarIconContainerPath);
			}

			if (_allUsersIconContainer == null)
			{
				_allUsersIconContainer = GetChild(_allUsersIconContainerPath);
			}

			if (_addChildIconContainer == null)
			{
				_addChildIconContainer = GetChild(_addChildIconContainerPath);
			}

			if (_parentIcon == null)
			{
				_parentIcon = GetChild(_parentIconPath);
			}
			
			// The translation component is looked up on the same child as the display name Text.
			if (_textToTranslate == null)
			{
	            var displayName = transform.Find(_displayNamePath);
	            if (displayName != null)
	            {
	                _textToTranslate = displayName.GetComponent<TextToTranslate_ParentDashboard_NotTMP>();
	            }
			}
		}
		
		/// <summary>
		/// For example, "ALL_USERS" activates only the all-users container, and "ADD_CHILD"
		/// activates only the add-child one. Any other id, including empty, activates only the
		/// avatar container. Missing containers are skipped.
		/// </summary>
		private void ShowIconContainer()
		{
			if (_userAvatarIconContainer != null)
			{
				_userAvatarIconContainer.SetActive(_accountId != AllUsersAccountId && _accountId != AddChildAccountId);
			}
			
			if (_allUsersIconContainer != null)
			{
				_allUsersIconContainer.SetActive(_accountId == AllUsersAccountId);
			}
	
			if (_addChildIconContainer != null)
			{
				_addChildIconContainer.SetActive(_accountId == AddChildAccountId);
			}
		}
		
		/// <summary>
		/// Returns null when the path is not found, which is what the null checks in
		/// ShowIconContainer rely on.
		/// </summary>
		private GameObject GetChild(string path)
		{
			var child = transform.Find(path);
			return child != null ? child.gameObject : null;
		}
		
		public Button GetButton()
        {
            var returnVal = gameObject.GetComponent<Button>();
            return returnVal;
        }

        /// <summary>
        /// Needs the ParentIcon child to have been found by an earlier Init, because there is no
        /// null check here.
        /// </summary>
        public void ShowParentIcon()
        {
            _parentIcon.SetActive(true);
        }

        public const string AllUsersAccountId = "ALL_USERS";
        public const string AddChildAccountId = "ADD_CHILD";


        private Action<string> _onButtonClickedCallback = null;
        
        private void RegisterButton()
        {
        	var button = GetButton();
			if (button != null)
			{
	            button.onClick.RemoveListener(OnButtonClicked);
	            button.onClick.AddListener(OnButtonClicked);
			}
		}
        
        private void OnButtonClicked()
        {
        	// With no callback or no id, a click does nothing.
        	if (_onButtonClickedCallback != null && !String.IsNullOrEmpty(_accountId))
        	{
	             _onButtonClickedCallback(_accountId);
    		}
		}
    }
}
