/*
 * Loads and caches the My Activity home data. LoadMyActivityData calls the web service only while
 * HasLoadedOnce is false. A successful response is split by MyActivityDataExtractor and copied
 * into one long-lived MyActivityDataHelper. Changing the family member, or an assessment lifecycle
 * reaching Finish or ReturnFromCompletion, clears HasLoadedOnce so the next load fetches again.
 * Dispose removes the two command listeners added by the constructor.
 */
using System;
using CYDAVIK.Assessments.V1.Commands;
using CYDAVIK.Assessments.V1.Completion;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Core.Utils.V2;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using CYDAVIK.Assessments.V1.WebService.Payloads;
using UnityEngine;
using CYDAVIK.Assessments.V1.Completion;

namespace CYDAVIK.Assessments.V1
{
    /// <summary>
    /// Callers read the loaded data through MyActivityDataHelper after the load callback has run.
    /// </summary>
    public class MyActivityDataService : IMyActivityDataService, IDisposable
    {

        //----------------------------------------------------------
        // Variables
        //----------------------------------------------------------


        [Inject]
        private IMyActivityWebService _webService;

        /// <summary>
        /// Taken from the constructor because it is needed to subscribe right away; the web service
        /// is injected later.
        /// </summary>
        private ICommandDispatcher _commandDispatcher;


        //----------------------------------------------------------
        // Properties
        //----------------------------------------------------------


        public MyActivityDataHelper MyActivityDataHelper { get; private set; }
        /// <summary>
        /// Acts as the cache flag: while it is true, LoadMyActivityData skips the request and only
        /// invokes the callback.
        /// </summary>
        public bool HasLoadedOnce { get; private set; }



        //----------------------------------------------------------
        // Constructor
        //----------------------------------------------------------


        public MyActivityDataService(ICommandDispatcher commandDispatcher)
        {
            _commandDispatcher = commandDispatcher;
            // Both listeners exist only to reset the cache flag.
            _commandDispatcher.AddListener<AssessmentFamilyMemberChangedCommand>(OnAssessmentFamilyMemberChanged);
            _commandDispatcher.AddListener<AssessmentLifecycleUpdateCommand>(OnAssessmentLifecycleUpdate);
        }


        //----------------------------------------------------------
        // Data handling
        //----------------------------------------------------------


        //Manual mapper for the customized payload.
        [System.Obsolete("Only used for the result modal", false)]
        public AssessmentSkillResultInfoPayload GetRawSkillResultInfoPayload()
        {

            // Needs a prior successful load, because MyActivityDataHelper is null until then. The
            // fields come from two parts of the payload: instance data from Reporting.SkillInfo,
            // and skills from LessonInfo.
            AssessmentSkillResultInfoPayload customPayload = new AssessmentSkillResultInfoPayload();

            customPayload.m_assessmentInstance = this.MyActivityDataHelper.Payload.Reporting.SkillInfo.m_assessmentInstance;
            customPayload.m_assessmentInfo = this.MyActivityDataHelper.Payload.AssessmentInfo;
            customPayload.m_assessmentSkills = this.MyActivityDataHelper.Payload.LessonInfo.m_assessmentSkills;
            customPayload.m_skillInfo = this.MyActivityDataHelper.Payload.LessonInfo.m_skillInfo;
            customPayload.m_instanceInfo = this.MyActivityDataHelper.Payload.Reporting.SkillInfo.m_instanceInfo;
            return customPayload;



        }


        /// <summary>
        /// Removes the same two listeners the constructor added.
        /// </summary>
        public void Dispose()
        {
            _commandDispatcher.RemoveListener<AssessmentFamilyMemberChangedCommand>(OnAssessmentFamilyMemberChanged);
            _commandDispatcher.RemoveListener<AssessmentLifecycleUpdateCommand>(OnAssessmentLifecycleUpdate);
        }

        private void OnAssessmentLifecycleUpdate(AssessmentLifecycleUpdateCommand command)
        {
            // Other statuses leave the cache in place, so only completing or returning from
            // completion forces a fresh request.
            if (command.Status == AssessmentLifecycleStatus.Finish ||
                command.Status == AssessmentLifecycleStatus.ReturnFromCompletion)
            {
                HasLoadedOnce = false;
            }
        }




        private void OnAssessmentFamilyMemberChanged(AssessmentFamilyMemberChangedCommand command)
        {
            //Do request every time the family member changes.
            HasLoadedOnce = false;
        }



        /// <summary>
        /// The callback runs after the response arrives, on success and on failure alike, so
        /// callers cannot assume the helper holds new data. On the cached path it runs at once,
        /// before this method returns.
        /// </summary>
        public void LoadMyActivityData(Action callback)
        {
            if (!HasLoadedOnce) 
            {
                _webService.GetMyActivityHomeData((CYDAVIKWebServicesResponse<AssessmentMyActivityHomePayload> payload) =>
                {
                    // Extraction runs before the flag is updated and before the callback, so the
                    // callback already sees the new helper contents.
                    OnMyActivityDataLoaded(payload) ;

                    CYDAVIKLog.Log(AssessmentLogCat.WebServices, "AssessmentMyActivityHomePayload loaded");
                    // Set only when the response succeeded, so a failed load is retried on the
                    // next call; until then the old helper, or null, stays in place.
                    HasLoadedOnce = payload.m_success && payload.m_payload != null;
                    if (callback != null)
                    {
                        callback();
                    }

                });
            }
            else
            {
                CYDAVIKLog.Log(AssessmentLogCat.WebServices, "AssessmentMyActivityHomePayload already loaded");
                if (callback != null)
                {
                    callback();
                }
            }
        }

        /// <summary>
        /// On failure the error is only logged, and the existing helper is left unchanged.
        /// </summary>
        private void OnMyActivityDataLoaded(CYDAVIKWebServicesResponse<AssessmentMyActivityHomePayload> payload)
        {
            if (payload.m_success && payload.m_payload != null)
            {
                ExtractData(payload.m_payload);
            }
            else
            {
                CYDAVIKLog.LogError(AssessmentLogCat.WebServices, "AssessmentMyActivityHomePayload failure");
            }
        }

        private void ExtractData(AssessmentMyActivityHomePayload payload)
        {
            CYDAVIKLog.Log(AssessmentLogCat.WebServices, "AssessmentMyActivityHomePayload extraction");

            // The extractor builds a fresh helper, but only its four fields are copied over.
            MyActivityDataHelper myActivityDataHelper = MyActivityDataExtractor.ExtractDataFromPayload(payload);

            // The same helper instance is reused across loads, so any reference a caller already
            // holds sees the new data after each load.
            if (this.MyActivityDataHelper == null)
            {
                this.MyActivityDataHelper = new MyActivityDataHelper();
            }

            this.MyActivityDataHelper.Payload = myActivityDataHelper.Payload;
            this.MyActivityDataHelper.GroupData = myActivityDataHelper.GroupData;
            this.MyActivityDataHelper.AssessmentData = myActivityDataHelper.AssessmentData;
            this.MyActivityDataHelper.AssessmentCenterData = myActivityDataHelper.AssessmentCenterData;
            
        }

    }
}
