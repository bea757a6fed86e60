/*
 * Checks that Promise<T> settles once. A chain of Catch then Then, the order the lesson list uses,
 * is attached before the outcome, and later Resolve, Fail or Cancel calls must change nothing.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.Promises.V1.Core;
using CYDAVIK.Promises.V1.Interfaces;
using Xunit;

namespace CYDAVIK.Tests.Ioc
{
    public class PromiseTests
    {
        readonly List<string> _log = new List<string>();

        // Chained as the lesson list chains the lesson-group prefab: Catch first, then Then.
        IPromise<string> Chain(IPromise<string> promise) =>
            promise.Catch(e => _log.Add("failed " + e.Message)).Then(v => _log.Add("got " + v));

        [Fact]
        public void ResolvesOnceToCallbacksAddedBeforeAndAfter()
        {
            IPromise<string> promise = Chain(new Promise<string>());
            Assert.Empty(_log);

            promise.Resolve("prefab");
            // Once the promise is resolved, Fail is ignored, and a Then added afterwards runs at
            // once with the stored value.
            promise.Fail(new Exception("late"));
            promise.Then(v => _log.Add("later " + v));

            Assert.Equal(new[] { "got prefab", "later prefab" }, _log);
        }

        [Fact]
        public void FailureReachesCatchOnlyAndCancelIsAskedOnlyWhilePending()
        {
            Promise<string> promise = new Promise<string>();
            promise.CancelRequested += (sender, e) => _log.Add("cancel");
            // Cancel while pending raises CancelRequested. After Fail the chained Then is skipped,
            // Resolve is ignored and a second Cancel raises nothing.
            promise.Cancel();
            Chain(promise).Fail(new Exception("not found"));
            promise.Resolve("late");
            promise.Cancel();

            Assert.Equal(new[] { "cancel", "failed not found" }, _log);
        }
    }
}
