namespace CYDAVIK.StudentHomepage.V1.Interfaces
{
    using CYDAVIK.Core.Synapse.V1;
    using CYDAVIK.KrakenIoc.Core.V1;
    using CYDAVIK.UI.V1;
    using CYDAVIK.UIServices.V1.Core;
    using CYDAVIK.UIServices.V1.Interfaces;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// My lessons view controller.
    /// </summary>
    public class MyLessonsButtonController : ViewController<IMyLessonsButtonView>, IMyLessonsButtonController
    {
        // Model
        [Inject]
        protected CYDAVIK.StudentHomepage.V1.Interfaces.IMyLessonsButtonModel _model;

        // API Service
        [Inject]
        protected CYDAVIK.StudentHomepage.V1.Interfaces.IStudentHomepageAPIService _apiService;

        // Lesson Banner
        private const string LESSON_BANNER_LABEL = "{0} NEW";
        
        /// <summary>
        /// View must be attached before Setup, which reads the icon and starts the lesson count
        /// request.
        /// </summary>
        public override void OnViewSetup(IView view)
        {
            base.OnViewSetup(view);
            
            Setup();
        }

        /// <summary>
        /// Initial setup for controller, should only be run once at the start of the application
        /// </summary>
        protected virtual void Setup()
        {
            // Setup the UI for New Lessons
            View.NewLessonsIcon.SetActive(false);

            // Get the number of new lessons to be updated in the model
            GetNumberOfLessons();
        }

#region Get API Info

        /// <summary>
        /// Gets the number of lessons via API call.
        /// </summary>
        protected virtual void GetNumberOfLessons()
        {
            // The student id comes from the current user record, not from the homepage model's Id.
            string studentId = CYDAVIK.DalneTia.UserData.UserDataManager.instance.GetCurrentUser().m_id;
            
            Debug.Log("StudentID = " + studentId);

            // Every outcome hides the "StudentHomepage" progress indicator, so each of the three
            // callbacks must call it.
            _apiService.GetNewLessonCount(studentId, LessonCountSuccess, SetupGetInfoFail, SetupGetInfoTimeout);
        }

        /// <summary>
        /// Setups the lessonCount success.
        /// </summary>
        /// <param name="getInfoPayload">Get info payload.</param>
        protected virtual void LessonCountSuccess(IStudentHomepagePayload getInfoPayload)
        {
            Debug.Log("LessonCountSuccess, getInfoPayload.NumberOfNewLessons = " + getInfoPayload.NumberOfNewLessons);

            _model.Populate(getInfoPayload);
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false, "StudentHomepage");

            ToggleNewLessonsIcon();
        }

        /// <summary>
        /// Setups the GetInfo fail.
        /// </summary>
        protected virtual void SetupGetInfoFail()
        {
            Debug.LogError("Setup GET INFO Payload Fail");
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false, "StudentHomepage");
        }

        /// <summary>
        /// Setups the get info timeout.
        /// </summary>
        protected virtual void SetupGetInfoTimeout()
        {
            Debug.LogError("Setup GET INFO Payload Timeout");
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false, "StudentHomepage");
        }

        /// <summary>
        /// Toggles the new lessons icon
        /// </summary>
        protected virtual void ToggleNewLessonsIcon()
        {
            // The icon is shown only for a positive count; zero or a negative count hides it.
            this.View.NewLessonsIcon.SetActive((this._model.NumberOfLessons > 0) ? true : false);
            // The label is capped for display: 7 shows "7 NEW", 30 shows "25+ NEW".
            this.View.NewLessonsLabel.text = string.Format(LESSON_BANNER_LABEL, this._model.NumberOfLessons > 25 ? "25+" : this._model.NumberOfLessons.ToString());
        }

#endregion

        public override void OnViewDestroy()
        {
            base.OnViewDestroy();
            _model.CleanUp();
        }
    }
}
