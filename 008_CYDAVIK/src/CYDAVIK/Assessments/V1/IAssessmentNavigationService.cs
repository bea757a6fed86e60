/*
 * Declares navigation to assessment home, the My Activity screens, assessment experiences, the
 * landing zone, named scenes and activities, plus backing out, replaying and an Origin value.
 */
using System.Collections.Generic;

namespace CYDAVIK.Assessments.V1
{
    public interface IAssessmentNavigationService
    {
        void DeepLinkToMyLessons();

        void NavigateToAssessmentHome();

        /// <summary>
        /// goupId is nullable, so callers may navigate without a group.
        /// </summary>
        void NavigateToMyActivityHome(int? goupId);

        void NavigateToMyActivitySkillIndex(int id);

        void NavigateToAssessmentExperience(int id);

        void NavigateToLandingZone(Dictionary<string, string> parameters);

        void NavigateToScene(string scene);

        void NavigateToActivity(string scene, int lessonId);

        void NavigateBackOutOfAssessments();

        void ReplayActivity();

        string Origin { get; }
    }
}
