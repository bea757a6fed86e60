// Stand-in for Unity Test Tools (UnityTest, IntegrationTest): the result a running integration test reports is kept.
using System;

namespace UnityTest
{
    public enum TestResultState : byte { Inconclusive = 0, NotRunnable = 1, Skipped = 2, Ignored = 3, Success = 4, Failure = 5, Error = 6, Cancelled = 7 }
}

public static class IntegrationTest
{
    /// <summary>The last result reported (Inconclusive until Pass or Fail).</summary>
    public static UnityTest.TestResultState State { get; set; }

    public static void Pass() { if (State != UnityTest.TestResultState.Failure) State = UnityTest.TestResultState.Success; }
    public static void Fail() { State = UnityTest.TestResultState.Failure; UnityEngine.Debug.LogError("IntegrationTest Fail"); }
    public static void Assert(bool condition) { if (!condition) Fail(); }
}
