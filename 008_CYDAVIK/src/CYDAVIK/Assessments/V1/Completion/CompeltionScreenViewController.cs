/*
 * Base for completion screen controllers. Init stores the assessment id, the optional instance id
 * and a post-build callback, then calls the subclass's OnInit, which reads those fields. The
 * interface lets callers start any themed screen and reach its GameObject and Transform without
 * knowing the view type.
 */
using System;
using CYDAVIK.Core.Utils.V2;
using CYDAVIK.UIServices.V1.Core;
using CYDAVIK.UIServices.V1.Interfaces;
using UnityEngine;

namespace CYDAVIK.Assessments.V1.Completion {
    public interface ICompeltionScreenViewController : IViewController {
        void Init(int assessmentId, int? instanceId, Action<int> callback);
        GameObject GameObject { get; }
        Transform Transform { get; }
    }

    public abstract class CompeltionScreenViewController<T> : ViewController<T>, ICompeltionScreenViewController where T: IView {
        protected int _assessmentId;
        protected int? _instanceId;
        protected Action<int> _postBuildCallback;

        protected abstract void OnInit();
        
        public GameObject GameObject {
            get { return View.GameObject; }
        }

        public Transform Transform {
            get { return View.Transform; }
        }

        /// <summary>
        /// Casts the incoming view to T before the base setup runs, so a view of another type
        /// throws. GameObject and Transform work only after this has set View.
        /// </summary>
        public override void OnViewSetup(IView view) {
            View = (T) view;
            base.OnViewSetup(view);
        }

        public void Init(int assessmentId, int? instanceId, Action<int> callback) {
            CYDAVIKLog.Log(AssessmentLogCat.Completion, "CompletionScreen Init()");
            _instanceId = instanceId;
            _assessmentId = assessmentId;
            _postBuildCallback = callback;
            OnInit();
        }
    }
}
