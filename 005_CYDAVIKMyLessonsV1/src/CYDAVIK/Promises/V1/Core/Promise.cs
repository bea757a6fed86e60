using System;
using System.Collections.Generic;
using CYDAVIK.Promises.V1.Interfaces;

namespace CYDAVIK.Promises.V1.Core
{
    /// <summary>
    /// Settles once: the first Resolve or Fail wins and later calls are ignored. Each callback
    /// runs once, in the order it was added, on the call that settles the promise, or at once
    /// when added after it settled.
    /// </summary>
    public class Promise<T> : IPromise<T>
    {
        private enum State
        {
            Pending,
            Resolved,
            Failed
        }

        private State _state = State.Pending;
        private T _value;
        private Exception _exception;
        private readonly List<Action<T>> _onResolved = new List<Action<T>>();
        private readonly List<Action<Exception>> _onFailed = new List<Action<Exception>>();

        public event EventHandler CancelRequested;

        public void Resolve(T value)
        {
            if (_state != State.Pending)
            {
                return;
            }
            _state = State.Resolved;
            _value = value;
            _onFailed.Clear();
            foreach (Action<T> callback in _onResolved.ToArray())
            {
                callback(value);
            }
            _onResolved.Clear();
        }

        public void Fail(Exception exception)
        {
            if (_state != State.Pending)
            {
                return;
            }
            _state = State.Failed;
            _exception = exception;
            _onResolved.Clear();
            foreach (Action<Exception> callback in _onFailed.ToArray())
            {
                callback(exception);
            }
            _onFailed.Clear();
        }

        public IPromise<T> Then(Action<T> onResolved)
        {
            if (_state == State.Resolved)
            {
                onResolved(_value);
            }
            else if (_state == State.Pending)
            {
                _onResolved.Add(onResolved);
            }
            return this;
        }

        public IPromise<T> Catch(Action<Exception> onFailed)
        {
            if (_state == State.Failed)
            {
                onFailed(_exception);
            }
            else if (_state == State.Pending)
            {
                _onFailed.Add(onFailed);
            }
            return this;
        }

        /// <summary>
        /// Raises CancelRequested while the promise is still pending.
        /// </summary>
        public void Cancel()
        {
            if (_state == State.Pending && CancelRequested != null)
            {
                CancelRequested(this, EventArgs.Empty);
            }
        }
    }
}
