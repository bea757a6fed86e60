/*
 * Connects the completion screen to the UI view system. Its Viewport child reference is the screen
 * component. BuildScreen sets the assessment id on that component before building, so the screen
 * data carries that id.
 */
using System;
using CYDAVIK.WebServices.V1;
using CYDAVIK.UIServices.V1;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.UIServices.V1.Core;
using CYDAVIK.UIServices.V1.Interfaces;



namespace CYDAVIK.Assessments.V1.Completion
{
    public class CompletionScreenTheme0View : View, ICompletionScreenTheme0
    {
		[ChildReference("Viewport")]
		private CompletionScreenTheme0 _completionScreenTheme0;



        public void BuildScreen(int id, Action<int> callback, CYDAVIKWebServicesResponse<AssessmentCompleteScreenInfoPayload> payload)
        {
            _completionScreenTheme0.SetID(id);
            _completionScreenTheme0.BuildScreen(callback, payload);
        }
    }
} // namespace
