/*
 * A placeholder that borrows a pooled activity row while it is enabled and gives it back when it
 * is disabled. Build takes a row from the pool manager and copies the shell's activity data and
 * assessment id into it. It then parents the row under the shell and activates it.
 * OnBecomeInvisible first parks the row under DisabledParentTransfom, deactivates it, and then
 * releases it.
 */
using CYDAVIK.Assessments.Utils;
using UnityEngine;

namespace CYDAVIK.Assessments.V1.MyActivity
{
    public class MyActivityActivityListElementShell : MonoBehaviour
    {
        public int AssessmentId { get; set; }
        public ActivityData ActivityInfo { get; set; }
        public Transform DisabledParentTransfom { get; set; }
        public string Label { get; set; }

        private MyActivityActivityListElement _element;
        private GameObject _myActivityActivityPrefab;

        private bool _isBuilding;

        private void Build()
        {
            // Nothing is built until ActivityInfo is set. The _isBuilding flag stops a second
            // Build from starting while the row is being set up.
            if (_isBuilding || ActivityInfo == null)
            {
                return;
            }
            _isBuilding = true;
            
            _element = MyActivityObjectPoolManager.Instance.GetNextGameObjectOfType<MyActivityActivityListElement>();
            // The row's label comes from ActivityInfo.Name, not from the shell's Label property.
            _element.Label = ActivityInfo.Name;
            _element.AssessmentId = AssessmentId;
            _element.ActivityInfo = ActivityInfo;
            // Passing false keeps the row's local layout values instead of preserving its world
            // position.
            _element.gameObject.transform.SetParent(this.transform, false);
            _element.gameObject.NormalizeNewPanel();
            _element.gameObject.SetActive(true);
            _element.gameObject.name = ActivityInfo.Name;
            _isBuilding = false;
        }

        private void OnDisable()
        {
            if (_element != null)
            {
                // The row is still alive, so passing false lets the pool hand it out again.
                MyActivityObjectPoolManager.Instance.ReleaseGameObject<MyActivityActivityListElement>(_element.gameObject, false);
                _element = null;
            }
        }

        private void OnBecomeInvisible()
        {
            if (_element != null)
            {
                _element.gameObject.transform.SetParent(this.DisabledParentTransfom, false);
                _element.gameObject.SetActive(false);
            }
            this.OnDisable();
        }

        private void OnEnable()
        {
            if (_element == null)
            {
                this.Build();
            }
        }

        private void OnBecomeVisible()
        {
            this.OnEnable();
        }
    }
}
