/*
 * Runs once when its GameObject starts. It first fills its injected navigation service from the
 * assessment context. Then, in the "AssessmentsMain" scene only, it navigates to the landing zone
 * with the scene loader's parameters and logs them; any other scene only logs an error.
 */
using CYDAVIK.Assessments.V1;
using CYDAVIK.Core.Utils.V2;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.KrakenIoc.Core.V1;
using UnityEngine;

public class AssessmentSceneLoader :  MonoBehaviour {

	[Inject]
	private IAssessmentNavigationService _navigationService;

	public AssessmentSceneLoader() {
		
	}

	private void Start() {
		AssessmentContext _ctxt = Context.GetContext<AssessmentContext>();
		// _navigationService is set only by this injection, so it must run before the scene check;
		// until then the field is null.
		_ctxt.Container.Injector.Inject(this);

		SceneLoader _instance = SceneLoader.instance;

		if (_instance.currentSceneName == "AssessmentsMain") {
			var _params = _instance.navigateParameters;
			_navigationService.NavigateToLandingZone(_params);

            CYDAVIKLog.Log(AssessmentLogCat.Core, "Assessments Scene Loaded with params:");
            // Logging comes after navigation, so each key/value pair is written after the
            // landing-zone call has returned.
            foreach (var key in _params.Keys) {
                CYDAVIKLog.Log(AssessmentLogCat.Core, key + ": " + _params[key]);
            }
		} else {
            CYDAVIKLog.LogError(AssessmentLogCat.Core, "Why am I here!? " + _instance.currentSceneName);
		}
	}
}
