using System.Collections.Generic;
using CYDAVIK.CoroutineServices.V1.Core;
using CYDAVIK.CoroutineServices.V1.Interfaces;
using UnityEngine;
using Xunit;

namespace CYDAVIK.Tests.Coroutines
{
    public class CoroutineServiceTests
    {
        readonly CoroutineService _service = new CoroutineService();
        readonly List<string> _log = new List<string>();

        public CoroutineServiceTests() { EngineLoop.Reset(); }

        /// <summary>
        /// Each step logs, for example, late0 at frame 0, then yields 0f to resume on the next
        /// frame of its segment.
        /// </summary>
        IEnumerator<float> Record(string name, int steps)
        {
            for (int i = 0; i < steps; i++)
            {
                _log.Add(name + Time.frameCount);
                yield return 0f;
            }
        }

        [Fact]
        public void RoutinesStepOncePerFrameInTheirSegmentAndSlowUpdateSevenTimesASecond()
        {
            // The first step runs inside RunCoroutine in call order, which is why late0 comes
            // before update0 at frame 0. Each later frame runs Update before LateUpdate, giving
            // update1, late1, update2, late2.
            _service.RunCoroutine(Record("late", 3), Segment.LateUpdate);
            _service.RunCoroutine(Record("update", 3), Segment.Update);
            int slowSteps = 0;
            _service.RunCoroutine(Count(() => slowSteps++), Segment.SlowUpdate);

            EngineLoop.RunFrames(2);
            Assert.Equal(new[] { "late0", "update0", "update1", "late1", "update2", "late2" }, _log);

            // After 30 frames in all, the SlowUpdate routine has stepped 7 or 8 times, and the
            // range allows for the step taken at start.
            EngineLoop.RunFrames(28);
            Assert.InRange(slowSteps, 7, 8);
        }

        IEnumerator<float> Count(System.Action step)
        {
            while (true)
            {
                step();
                yield return 0f;
            }
        }

        [Fact]
        public void WaitsForSecondsForAnotherRoutineForAYieldInstructionAndForAWww()
        {
            bool open = false;
            // Timer waits half a second, and WaitOn waits for the timer's handle, then for open,
            // then for a WWW request.
            ICoroutineHandle timer = _service.RunCoroutine(Timer(0.5f));
            _service.RunCoroutine(WaitOn(timer, new WaitUntil(() => open)));

            // Nothing is logged in 14 frames, but by 16 the timer has ended and its waiter has
            // resumed.
            EngineLoop.RunFrames(14);
            Assert.Empty(_log);
            EngineLoop.RunFrames(2);
            Assert.Equal(new[] { "timer done", "after timer" }, _log);
            // Three more frames change nothing while the WaitUntil condition is false, and setting
            // open lets a single frame resume it.
            EngineLoop.RunFrames(3);
            Assert.Equal(2, _log.Count);

            open = true;
            EngineLoop.RunFrame();
            Assert.Equal(new[] { "timer done", "after timer", "after instruction" }, _log);

            // A request to a closed port ends with an error; the routine goes on once it is done.
            Assert.True(EngineLoop.RunUntil(() => _log.Count == 4, 5000));
            Assert.NotEqual("after www: ", _log[3]);
        }

        IEnumerator<float> Timer(float seconds)
        {
            yield return _service.WaitForSeconds(seconds);
            _log.Add("timer done");
        }

        IEnumerator<float> WaitOn(ICoroutineHandle other, CustomYieldInstruction instruction)
        {
            yield return _service.WaitUntilDone(other);
            _log.Add("after timer");
            yield return _service.WaitUntilDone(instruction);
            _log.Add("after instruction");
            WWW www = new WWW("http://127.0.0.1:1/");
            yield return _service.WaitUntilDone(www);
            _log.Add("after www: " + www.error);
        }

        [Fact]
        public void PauseResumeAndKillCountOnlyTheRoutinesTheyChange()
        {
            // Two routines share tag a and one has tag b. The fourth runs on Timing directly,
            // outside the service.
            ICoroutineHandle a1 = _service.RunCoroutine(Record("a", 100), "a");
            _service.RunCoroutine(Record("a", 100), "a");
            ICoroutineHandle b = _service.RunCoroutine(Record("b", 100), "b");
            MovementEffects.Timing.RunCoroutine(Record("other", 100));

            // Pausing returns the number of routines newly paused: 2 the first time, then 0 once
            // both are paused.
            Assert.Equal(2, _service.PauseCoroutines("a"));
            Assert.Equal(0, _service.PauseCoroutines("a"));
            _log.Clear();
            EngineLoop.RunFrame();
            // After one frame only b and the Timing routine have stepped, as b1 and other1.
            Assert.Equal(new[] { "b1", "other1" }, _log);

            // Resuming with no tag resumes both a routines. A handle with a tag kills only when
            // both match, so b with a gives 0. Then a1 with a, the other a by tag and b alone each
            // give 1, and a second kill of b gives 0.
            Assert.Equal(2, _service.ResumeCoroutines());
            Assert.Equal(0, _service.KillCoroutines(b, "a"));
            Assert.Equal(1, _service.KillCoroutines(a1, "a"));
            Assert.Equal(1, _service.KillCoroutines("a"));
            Assert.Equal(1, _service.KillCoroutines(b));
            Assert.Equal(0, _service.KillCoroutines(b));
            _log.Clear();
            EngineLoop.RunFrame();
            // Only the Timing routine is left to step.
            Assert.Equal(new[] { "other2" }, _log);
        }

        [Fact]
        public void KillAllStopsTheServicesRoutinesAndEndsTheirWaiters()
        {
            ICoroutineHandle looping = _service.RunCoroutine(Record("loop", 100));
            _service.RunCoroutine(Record("tagged", 100), "t");
            MovementEffects.Timing.RunCoroutine(Record("other", 100));

            // KillAll stops the tagged and untagged service routines but not the Timing one.
            _service.KillAllCoroutines();
            _log.Clear();
            EngineLoop.RunFrame();
            Assert.Equal(new[] { "other1" }, _log);
            // WaitUntilDone on a killed handle returns 0f.
            Assert.Equal(0f, _service.WaitUntilDone(looping));
        }
    }
}
