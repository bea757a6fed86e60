/*
 * Starts routines on the MovementEffects Timing runner and keeps a map from each handle it returns
 * to the runner's own handle and the routine's tag. Every public call first prunes entries whose
 * runner routine no longer runs, so the map holds only this service's live routines. Pause, resume
 * and kill act only through that map, so routines started on Timing by other code are never
 * touched. The wait helpers return the runner's yield values for use inside an IEnumerator<float>.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using CYDAVIK.CoroutineServices.V1.External;
using CYDAVIK.CoroutineServices.V1.Interfaces;

using Timing = MovementEffects.Timing;
using TimingHandle = MovementEffects.CoroutineHandle;
using TimingSegment = MovementEffects.Segment;

namespace CYDAVIK.CoroutineServices.V1.Core {
    /// <summary>
    /// Runs routines on the MovementEffects Timing runner. Each CoroutineHandle it gives out stands for
    /// one runner routine; pause, resume and kill reach only the routines this service started, and
    /// the counts they return are the routines that changed state.
    /// </summary>
    public class CoroutineService : ICoroutineService {
        /// <summary>
        /// Pairs the runner's handle with the tag given at start; the tag is kept here because
        /// tag-based calls filter this service's own entries rather than asking the runner.
        /// </summary>
        private sealed class Routine {
            public TimingHandle Handle;
            public string Tag;
        }

        /// <summary>
        /// Keyed by the handle given to callers; an entry exists from the start call until the
        /// routine is seen as ended or is killed through this service.
        /// </summary>
        private readonly Dictionary<ICoroutineHandle, Routine> _routines = new Dictionary<ICoroutineHandle, Routine>();

        public ICoroutineHandle RunCoroutine(IEnumerator<float> coroutine) {
            return RunCoroutine(coroutine, Segment.Update, null);
        }

        public ICoroutineHandle RunCoroutine(IEnumerator<float> coroutine, string tag) {
            return RunCoroutine(coroutine, Segment.Update, tag);
        }

        public ICoroutineHandle RunCoroutine(IEnumerator<float> coroutine, Segment timing) {
            return RunCoroutine(coroutine, timing, null);
        }

        /// <summary>
        /// The routine's first step runs at once, before the handle is returned.
        /// </summary>
        public ICoroutineHandle RunCoroutine(IEnumerator<float> coroutine, Segment timing, string tag) {
            // Prunes ended routines first, so the map does not keep growing with finished work.
            RemoveEnded();
            CoroutineHandle handle = new CoroutineHandle();
            Routine routine = new Routine { Tag = tag };
            // The handle is mapped before the runner starts the routine, and the runner handle is
            // filled in once Timing.RunCoroutine returns.
            _routines[handle] = routine;
            routine.Handle = Timing.RunCoroutine(coroutine, ToTimingSegment(timing), tag);
            return handle;
        }

        public int PauseCoroutines() {
            // Sums the runner's per-handle counts; for example, two live routines of which one is
            // already paused would give 1.
            return Live(null).Sum(r => Timing.PauseCoroutines(r.Handle));
        }

        public int PauseCoroutines(string tag) {
            return Live(tag).Sum(r => Timing.PauseCoroutines(r.Handle));
        }

        public int ResumeCoroutines() {
            return Live(null).Sum(r => Timing.ResumeCoroutines(r.Handle));
        }

        public int ResumeCoroutines(string tag) {
            return Live(tag).Sum(r => Timing.ResumeCoroutines(r.Handle));
        }

        public void KillAllCoroutines() {
            foreach (Routine routine in Live(null)) {
                Timing.KillCoroutines(routine.Handle);
            }
            // Every entry is dropped, including ones the loop did not need to kill.
            _routines.Clear();
        }

        public int KillCoroutines(ICoroutineHandle handle) {
            Routine routine;
            if (handle == null || !_routines.TryGetValue(handle, out routine)) {
                return 0;
            }
            // The entry goes first, so a second kill with the same handle finds nothing and
            // returns 0.
            _routines.Remove(handle);
            return Timing.KillCoroutines(routine.Handle);
        }

        public int KillCoroutines(string tag) {
            int killed = Live(tag).Sum(r => Timing.KillCoroutines(r.Handle));
            // Pruning after the kill drops entries whose routines no longer run.
            RemoveEnded();
            return killed;
        }

        /// <summary>
        /// Kills the routine only when it was started with this tag.
        /// </summary>
        public int KillCoroutines(ICoroutineHandle handle, string tag) {
            Routine routine;
            // Tags must match exactly, and a null tag matches only a routine started without one;
            // a routine started with "ui" and asked with "UI" returns 0.
            if (handle == null || !_routines.TryGetValue(handle, out routine) || routine.Tag != tag) {
                return 0;
            }
            return KillCoroutines(handle);
        }

        public float WaitUntilDone(ICoroutineHandle otherCoroutine) {
            Routine routine;
            // An unknown or already pruned handle returns 0f at once instead of being passed to
            // the runner.
            if (otherCoroutine == null || !_routines.TryGetValue(otherCoroutine, out routine)) {
                return 0f;
            }
            return Timing.WaitUntilDone(routine.Handle);
        }

        public float WaitUntilDone(CustomYieldInstruction operation) {
            return Timing.WaitUntilDone(operation);
        }

        public float WaitUntilDone(WWW wwwObject) {
            return Timing.WaitUntilDone(wwwObject);
        }

        public float WaitForSeconds(float waitTime) {
            return Timing.WaitForSeconds(waitTime);
        }

        /// <summary>
        /// The running routines of this service, all of them for a null tag.
        /// </summary>
        private List<Routine> Live(string tag) {
            RemoveEnded();
            // A list copy, so callers get a snapshot independent of later changes to the map.
            return _routines.Values.Where(r => tag == null || r.Tag == tag).ToList();
        }

        private void RemoveEnded() {
            // The keys are copied with ToList first, because removing from a Dictionary while
            // enumerating it throws.
            foreach (ICoroutineHandle handle in _routines.Where(p => !Timing.IsRunning(p.Value.Handle)).Select(p => p.Key).ToList()) {
                _routines.Remove(handle);
            }
        }

        private static TimingSegment ToTimingSegment(Segment timing) {
            switch (timing) {
                case Segment.FixedUpdate: return TimingSegment.FixedUpdate;
                case Segment.LateUpdate: return TimingSegment.LateUpdate;
                case Segment.SlowUpdate: return TimingSegment.SlowUpdate;
                case Segment.RealtimeUpdate: return TimingSegment.RealtimeUpdate;
                // Any other value, Segment.Update included, maps to the runner's Update segment.
                default: return TimingSegment.Update;
            }
        }
    }
}
