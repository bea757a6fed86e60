/*
 * Registers the assessment center's services and views in the PA dependency container and opens
 * the center when the context starts. PAContext.OnSetupBindings runs the base setup and inherits
 * AssessmentContext's bindings. It then binds the notification, web, modal and list services and
 * links each view controller to its view under PAContext scope. OnStart asks the view factory to
 * build the center's view controller on a serialized GameObject, so the bindings must already be
 * complete when it runs. AssessmentCenterWebService, one of those bindings, sends its arguments as
 * a JSON string to a web services provider and hands the response to the caller's callback.
 */
using CYDAVIK.Assessments.V1.WebService;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.PA.V3.Center;
using CYDAVIK.PA.V3.Notifications;
using CYDAVIK.Assessments.V1;
using CYDAVIK.IOC.V1;
using CYDAVIK.UIServices.V1.Interfaces;
using UnityEngine;
using System.Collections.Generic;
using CYDAVIK.IOC.V1.WebServices;
using CYDAVIK.Core.Utils.V2;
using CYDAVIK.PA.V4.Center;

using CYDAVIK.Assessments.V1.WebService.Payloads;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;

namespace CYDAVIK.PA.V3
{
    public class AssessmentCenterWebService : IAssessmentCenterWebService, System.IDisposable
    {
        [Inject]
        private IAssessmentServicesWrapper _servicesWrapper = null;

        private IWebServicesProvider _webServicesProvider;

        /// <summary>
        /// The constructor is private, so outside code cannot create an instance with new; in these
        /// files the type is reached only through the singleton binding in SetupAssessmentCenter.
        /// </summary>
        private AssessmentCenterWebService(IWebServicesProvider webServicesProvider)
        {
            _webServicesProvider = webServicesProvider;
        }

        /// <summary>
        /// Drops the provider reference. GetWarnings and GetMessages dereference it, so neither
        /// must be called after Dispose.
        /// </summary>
        public void Dispose()
        {
            _webServicesProvider = null;
        }

        public void GetWarnings(string memberId, System.Action<CYDAVIKWebServicesResponse<AssessmentCenterWarningModalPayload>> callback)
        {
            CYDAVIKLog.Log(AssessmentLogCat.WebServices, "GetWarnings");
            // The memberId becomes a one-element JSON array, so "42" is sent as arguments =
            // ["42"]. The constant endpoint key and the remote call name are passed with it.
            _webServicesProvider.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<AssessmentCenterWarningModalPayload>>(AssessmentCenterConstants.ASMT_ENDPOINT_KEY, "user_get_assessment_modal_warnings", GenerateParameters(memberId), callback);
        }

        public void GetMessages(string memberId, System.Action<CYDAVIKWebServicesResponse<AssessmentCenterMessagesPayload>> callback)
        {
            CYDAVIKLog.Log(AssessmentLogCat.WebServices, "GetMessages");
            // A single request that lists the modal and banner types this client supports. Because
            // it is a reference-type array, it is passed directly as GenerateParameters' params
            // array, so the JSON is a one-element array of the request and not an array nested
            // inside an array.
            AssessmentCenterSupportedMessageRequest[] args = new AssessmentCenterSupportedMessageRequest[] { new AssessmentCenterSupportedMessageRequest(AssessmentCenterConstants.SUPPORTED_MODAL_TYPES, AssessmentCenterConstants.SUPPORTED_BANNER_TYPES) };
            _webServicesProvider.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<AssessmentCenterMessagesPayload>>(AssessmentCenterConstants.ASMT_ENDPOINT_KEY, "user_get_assessment_center_messages", GenerateParameters(args), callback);
        }

        /// <summary>
        /// Packs any number of arguments into the single form field "arguments" as one JSON array
        /// string; with no arguments the value is "[]".
        /// </summary>
        private static Dictionary<string, string> GenerateParameters(params object[] args)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>()
            {
                { "arguments", JsonConvert.SerializeObject(args) },
            };

            return parameters;
        }
    }

    public class PAContext : SharedContext
    {
        [SerializeField] private GameObject _assessmentCenterGameObject;

        protected override void OnSetupBindings()
        {
            base.OnSetupBindings();
            // Runs after the base bindings, so this context also sees what AssessmentContext has
            // bound.
            this.Inherit<AssessmentContext>();

            IViewFactory viewFactory = this.Container.Resolve<IViewFactory>();
            SetupAssessmentCenter(viewFactory);
        }
        private void SetupAssessmentCenter(IViewFactory viewFactory)
        {
            CYDAVIKLog.Log(AssessmentLogCat.PACenter, "Setup Assessment Center");

            // Notification API
            this.Container.Bind<IParentAssessmentNotificationService>().To<ParentAssessmentNotificationService>().AsSingleton();

            // AssessmentCenter
            this.Container.Bind<IAssessmentCenterViewController>().To<AssessmentCenterViewController>();
            this.Container.Bind<IAssessmentCenterView>().To<AssessmentCenterView>();
            this.Container.Bind<IAssessmentCenterListViewController>().To<AssessmentCenterListViewController>().AsSingleton();
            this.Container.Bind<IAssessmentCenterListView>().To<AssessmentCenterListView>();

            // Each link pairs a controller with its view for the view factory, scoped to
            // PAContext; OnStart depends on the first of these links.
            viewFactory.Link<IAssessmentCenterViewController, IAssessmentCenterView>().Scoped<PAContext>();
            viewFactory.Link<IAssessmentCenterListViewController, IAssessmentCenterListView>().Scoped<PAContext>();
            viewFactory.Link<ITopBarViewController, ITopBarView>().Scoped<PAContext>();

            // Bound as a singleton, so every resolver shares one instance and one provider
            // reference.
            this.Container.Bind<IAssessmentCenterWebService>().To<AssessmentCenterWebService>().AsSingleton();

            this.Container.Bind<IAssessmentCenterModalService>().To<AssessmentCenterModalService>().AsSingleton();
        }
        protected override void OnStart()
        {
            base.OnStart();
            IViewFactory viewFactory = this.Container.Resolve<IViewFactory>();

            // Builds the center on the serialized GameObject; if that field is unset in the
            // inspector, the factory receives null.
            viewFactory.Create<IAssessmentCenterViewController>(_assessmentCenterGameObject);
        }
    }
}
