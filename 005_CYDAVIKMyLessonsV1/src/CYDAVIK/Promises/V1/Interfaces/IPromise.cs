using System;

namespace CYDAVIK.Promises.V1.Interfaces
{
    /// <summary>
    /// A value that arrives later: Resolve or Fail settles it once, and Then or Catch callbacks
    /// run when it settles (at once when it already has). Cancel asks the producer, through
    /// CancelRequested, to stop.
    /// </summary>
    public interface IPromise<T>
    {
        event EventHandler CancelRequested;

        void Resolve(T value);

        void Fail(Exception exception);

        IPromise<T> Then(Action<T> onResolved);

        IPromise<T> Catch(Action<Exception> onFailed);

        void Cancel();
    }
}
