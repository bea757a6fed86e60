/*
 * Base class for the My Activities page builders. BuildPage records the parent transform, then
 * calls BuildContainer, BuildHeader and BuildContent in that order. Subclasses can therefore
 * create their container first and fill it in the later two steps. The class also provides
 * injected services and shared helpers that instantiate an activity row or an assess-again link
 * under a given transform.
 */
using CYDAVIK.Assessments.Utils;
using CYDAVIK.KrakenIoc.Core.V1;
using UnityEngine;
using Tuple = CYDAVIK.Tuple<System.Action, string>;
using CYDAVIK.UIServices.V1.Interfaces;
using UnityEngine.Events;

namespace CYDAVIK.Assessments.V1.MyActivity
{
    public abstract class MyActivityPageBuilder
    {

        protected readonly GameObject _headerPrefab = Resources.Load("Header/AssessmentHeader") as GameObject;
        protected readonly GameObject _myActivityActivityPrefab = Resources.Load("MyActivityActivityListElement") as GameObject;
        protected readonly GameObject _assessAgainPrefab = Resources.Load("AssessAgain") as GameObject;

        [Inject]
        protected IViewFactory _viewFactory;
        
        [Inject]
        protected IAssessmentServicesWrapper _servicesWrapper;
        
        [Inject]
        protected IMyActivityViewController _myActivityViewController;

        [Inject]
        protected IMyActivityDataService _myActivityData;
        
        protected Transform _parentTransform;

        /// <summary>
        /// Returns the container from BuildContainer, so the caller holds one object for the whole
        /// page that it can show, hide or destroy.
        /// </summary>
        public GameObject BuildPage(Transform transform)
        {
            _parentTransform = transform;
            GameObject containerGo = this.BuildContainer();
            this.BuildHeader();
            this.BuildContent();
            return containerGo;
        }
        
        protected abstract GameObject BuildContainer();

        protected abstract void BuildHeader();

        protected abstract void BuildContent();

        protected void BuildActivity(ActivityData activity, int id, Transform transform)
        {
            // A null activity adds no row.
            if (activity != null)
            {
                GameObject holder = GameObject.Instantiate(_myActivityActivityPrefab, transform);
                holder.NormalizeNewPanel();
                holder.name = activity.Name;
                // The label, id and activity data are copied onto the row right after it is
                // created.
                MyActivityActivityListElement myActivity = holder.GetComponent<MyActivityActivityListElement>();
                myActivity.Label = activity.Name;
                myActivity.AssessmentId = id;
                myActivity.ActivityInfo = activity;
            }
        }
        
        /// <summary>
        /// Returns the element so the caller can attach the link's click action.
        /// </summary>
        protected MyActivityAssessAgainElement BuildAssessAgain(Transform parentTransform)
        {
            GameObject assessAgain = GameObject.Instantiate(_assessAgainPrefab, parentTransform);
            assessAgain.NormalizeNewPanel();
            return assessAgain.GetComponent<MyActivityAssessAgainElement>();
        }
    }
}
