/*
 * Opens the pet-park modals. Each one loads a named prefab from Resources, places it under a
 * parent transform and wraps it in a controller from the injected view factory, then the
 * controller's Show gets the caller's data and callbacks. When no parent is given, defaultParent
 * is used, so it should be set before a modal is shown with a null parent.
 */
using UnityEngine;

using CYDAVIK;
using CYDAVIK.PetPark.V1;
using CYDAVIK.PetPark.V1.Interfaces;
using CYDAVIK.PetPark.V1.Interfaces.Modals;

using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.UIServices.V1.Interfaces;

namespace CYDAVIK.PetPark.V1
{
	public class PetParkModalService : IPetParkModalService
	{
        public PetParkModalService(){}

		//Loaded IoC Services We May Use. Utilized As Needed.
        [Inject] protected IPetParkConstants _constants;
		[Inject] protected IPetParkAnalyticsService _analyticsService;
		[Inject] protected IWebServicesProviderWithCancel _webService;
        [Inject] protected IPetParkAudioService _audioService;
		[Inject] protected CYDAVIK.IOC.V1.Data.IUserDataService _userDataService;

		[Inject] protected CYDAVIK.UIServices.V1.Interfaces.IViewFactory _viewFactory;
        //End Of Loaded IoC Services We May Use. Utilized As Needed.

        public Transform defaultParent { get; set; }
        /// <summary>
        /// Returns parent unchanged unless it is null. If defaultParent is also null, the result
        /// stays null and the modal then sits at the scene root.
        /// </summary>
        protected Transform ParentCheck(Transform parent)
        {
            if(parent == null)
            {
                parent = defaultParent;
            }
            return parent;
        }
		
		//First Open Pet Modal
		public void ShowFirstPetModal(IPetParkGetFirstPetPayload payload, PetParkFirstPetModalAcceptHandler acceptedCallback, Transform parent)
		{
            var modal = CreateModalFromPrefab<IPetParkFirstPetModalController>("FirstPetModal", parent);
            if(modal != null)
            {
                modal.Show(payload, acceptedCallback); 
            }
		}
		//End Of First Open Pet Modal

		//Activity Badge Modal
		public void ShowActivityBadgeModal(IPetInfo petInfo, PetParkActivityBadgeModalResponseHandler acceptedCallback, PetParkActivityBadgeModalResponseHandler cancelCallback, Transform parent)
		{
			var modal = CreateModalFromPrefab<IPetParkActivityBadgeModalController>("BadgeModal", parent);
			if(modal != null)
			{
				modal.Show(petInfo, acceptedCallback, cancelCallback);
			}
		}
		//End Of Activity Badge Modal

		//Pet-Level Up Modal
		public void ShowPetLevelUpModal(IPetInfo petInfo, PetParkLevelUpPetModalResponseHandler acceptCallback, PetParkLevelUpPetModalResponseHandler cancelCallback, Transform parent)
		{
			var modal = CreateModalFromPrefab<IPetParkLevelUpPetModalController>("PopupBadge", parent);
			if(modal != null)
			{
				// This controller also receives parent, but the caller's value as given, possibly
				// null; the defaultParent fallback applied only to the copy inside
				// CreateModalFromPrefab.
				modal.Show(petInfo, acceptCallback, cancelCallback, parent);
			}
		}
		//End of Pet-Level Up Modal

		public void CleanUp()
		{
			// Only these four references are cleared; _userDataService and _viewFactory stay set.
			_constants = null;
			_analyticsService = null;
			_webService = null;
            _audioService = null;
		}

		private T CreateModalFromPrefab<T>(string prefabPath, Transform parent) where T : IViewController
        {
			parent = ParentCheck(parent);
            GameObject prefab = Resources.Load<GameObject>(prefabPath);
            // The loaded asset is replaced by its clone, and renaming it to prefabPath drops the
            // "(Clone)" suffix Unity adds.
            prefab = GameObject.Instantiate(prefab);

            prefab.transform.SetParent(parent);
            prefab.name = prefabPath;
            
            var _modal = _viewFactory.Create<T>(prefab);
            return _modal;
        }
	}
}
