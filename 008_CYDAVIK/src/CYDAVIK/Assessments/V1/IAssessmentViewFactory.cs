/*
 * Defines the assessment zone kinds and a factory that creates and destroys zone views, reports
 * which zones already exist, and builds the My Activity controller for a destination.
 */
using CYDAVIK.Assessments.V1.Commands;
using CYDAVIK.Assessments.V1.MyActivity;
using UnityEngine;

namespace CYDAVIK.Assessments.V1
{
      public enum ZoneType
      {
            Home,
            Experince,
            Completion,
            MyActivityHome,
            MyActivitySkillIndex
      }

      public interface IAssessmentZoneViewFactory
      {
            bool IsHomeCreated { get; }

            bool IsExperienceCreated { get; }

            bool IsCompletionCreated { get; }

            GameObject CreateAssessmentExperienceView();

            /// <summary>
            /// id is optional and defaults to null; this method returns a controller, whereas the
            /// other Create methods return a GameObject.
            /// </summary>
            IMyActivityViewController CreateMyActivitiesMainView(AssessmentNavigationDestination destination, int? id = null);

            GameObject CreateAssessmentCenterView();

            GameObject CreateCompletionScreenView(string destinationKey, int assessmentId, int? instanceId, System.Action<int> callback);

            void DestroyView(ZoneType zoneType);
      }
}
