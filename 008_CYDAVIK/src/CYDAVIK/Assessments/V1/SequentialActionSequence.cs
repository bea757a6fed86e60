using UnityEngine;
using System.Collections.Generic;
using System;

namespace CYDAVIK.Assessments.V1
{
    // "One after another" action sequence.
    public class SequentialActionSequence : ISequentialActionSequence, IActionSequence
    {
        // raised when sequence completes all of its steps.
        public event Action OnComplete;

        // private members
        private bool _completed;
        /// <summary>
        /// Steps are consumed as they run, so the list is empty once the sequence completes.
        /// </summary>
        private List<WrappedAction> _actionList = new List<WrappedAction>();

        // start sequence. a completed sequence cannot be started again.
        public void Start()
        {
            // Start on a sequence that is still running is not guarded, so it begins the next
            // queued step a second time.
            if (_completed)
            {
                Debug.LogWarning("Trying to start a completed sequence. Don't do that");
                return;
            }

            DoNext();
        }

        // public method that takes callback
        public void Start(Action callback)
        {
            if (callback != null)
            {
                OnComplete += callback;
            }
            Start();
        }

        // public method that takes callback as another IActionSequence
        public void Start(IActionSequence callback)
        {
            if (callback != null)
            {
                // Chaining another sequence makes it start when this one completes.
                OnComplete += callback.Start;
            }
            Start();
        }

        // adding a single method call step to the sequence
        // any call that's not of this kind is a sub sequence, and thus
        // returned as an ISequentialActionSequence
        // the deal here is that sub sequences can only be added to parent sequence
        // along with their first step as you see here (Add(Action) method)
        public ISequentialActionSequence Add(Action action)
        {
            // Returns null, so chained Add calls on a completed sequence throw
            // NullReferenceException.
            if (_completed)
            {
                Debug.LogWarning("Adding an action to a completed sequence. Don't do that");
                return null;
            }
            // Every step is wrapped in its own sub sequence; steps added to the returned object
            // run after this step and before this parent's next step.
            var subSequence = new SequentialActionSequence();
            subSequence.DeeperAdd(action);
            var wrappedFromSubSequence = new WrappedAction(subSequence);
            _actionList.Add(wrappedFromSubSequence);
            return subSequence;
        }

        // method that takes a lambda with callback embedded; the sequence
        // continues only when the lambda invokes the callback it was given
        public ISequentialActionSequence Add(Action<Action> actionWithCallback)
        {
            if (_completed)
            {
                Debug.LogWarning("Adding an action to a completed sequence. Don't do that");
                return null;
            }
            var subSequence = new SequentialActionSequence();
            subSequence.DeeperAdd(actionWithCallback);
            var wrappedFromSubSequence = new WrappedAction(subSequence);
            _actionList.Add(wrappedFromSubSequence);
            return subSequence;
        }

        // some private shit down here
        #region internals

        // this simply adds a method call to the sequential action list
        internal void DeeperAdd(Action action)
        {
            var deeperWrapped = new WrappedAction(action);
            _actionList.Add(deeperWrapped);
        }

        // this simply adds a method call with callback to the sequential action list
        internal void DeeperAdd(Action<Action> action)
        {
            var deeperWrapped = new WrappedAction(action);
            _actionList.Add(deeperWrapped);
        }

        // holds plain methods, methods with callback and sub sequences
        // in one common step type
        private class WrappedAction
        {
            // one single of the three can be used at one time
            public Action SimpleAction;
            public Action<Action> ActionWithCallback;
            public ISequentialActionSequence Sequence;

            // 3 ways of constructingn a WrappedAction instance
            public WrappedAction(Action action) { SimpleAction = action; }
            public WrappedAction(Action<Action> actionWithCallback) { ActionWithCallback = actionWithCallback; }
            public WrappedAction(ISequentialActionSequence sequence) { Sequence = sequence; }

            public void Start(Action callback)
            {
                if (SimpleAction != null)
                {
                    SimpleAction();
                    // A plain action continues synchronously, so long plain chains deepen the call
                    // stack through DoNext recursion.
                    callback();
                }
                else if (ActionWithCallback != null)
                {
                    // The sequence stalls for good if the lambda never calls its callback, and it
                    // advances twice if the lambda calls it twice.
                    ActionWithCallback(callback);
                }
                else if (Sequence != null)
                {
                    Sequence.Start(callback);
                }
                else
                {
                    Debug.Log("action is null. But I'm not gonna freak out about it");
                    callback();
                }
            }
        }
        #endregion

        // this method will only be called as as needed.
        // this means that it should be called as a chain of callbacks as follows:
        // Start -> action1 -> callback -> action2 -> callback -> ... -> actionN -> callback -> OnComplete
        // callback simply asks for the previous action to call DoNext
        private void DoNext()
        {
            if (_actionList.Count > 0)
            {
                var first = _actionList[0];
                // The step is removed before it runs, so a step that re-enters DoNext moves on to
                // the following step.
                _actionList.RemoveAt(0);
                first.Start(DoNext);
            }
            else
            {
                // Completion is final: later Start and Add calls are refused, and OnComplete
                // handlers are kept.
                _completed = true;
                if (OnComplete != null)
                {
                    OnComplete();
                }
            }
        }

    }
}
