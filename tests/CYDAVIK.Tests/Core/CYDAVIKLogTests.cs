/*
 * Checks CYDAVIKLog's filtering by capturing every Unity log message in m_logs through
 * Application.logMessageReceived, which each test instance subscribes to anew. Each test loads the
 * config with LoadConfig(true), logs through a fresh category and compares the captured text and
 * LogType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYDAVIK.Core.Utils.V2;
using UnityEngine;
using Xunit;

namespace CYDAVIK.Tests.Core
{
    public class CYDAVIKLogTests
    {
        readonly List<(string text, LogType type)> m_logs = new List<(string, LogType)>();

        public CYDAVIKLogTests()
        {
            EngineLoop.Reset();
            Application.logMessageReceived += (text, stack, type) => m_logs.Add((text, type));
        }

        /// <summary>
        /// A GUID in the name gives each test its own category, so switching one off cannot affect
        /// another test.
        /// </summary>
        static CYDAVIKLogCategory NewCategory() => new CYDAVIKLogCategory("Test-" + Guid.NewGuid().ToString("N"));

        [Fact]
        public void ShippedConfigLoadsAndLetsCategoriesLogThroughDebug()
        {
            CYDAVIKLog.LoadConfig(true);
            CYDAVIKLogCategory category = NewCategory();

            CYDAVIKLog.Log(category, "lesson loaded");
            // The format string is filled in before logging, so {0} with 3 yields "3 items" as a
            // Warning.
            CYDAVIKLog.LogWarningFormat(category, "{0} items", 3);

            Assert.DoesNotContain(m_logs, l => l.text.Contains("CyteToConfig"));
            Assert.Contains(("lesson loaded", LogType.Log), m_logs);
            Assert.Contains(("3 items", LogType.Warning), m_logs);
        }

        [Fact]
        public void CategoryTurnedOffIsHiddenUnlessItsClassIsOn()
        {
            CYDAVIKLog.LoadConfig(true);
            CYDAVIKLogCategory category = NewCategory();
            CYDAVIKLog.CategoryLogsOff(category);
            // Reloading the config in finally restores the shipped settings even if a step throws,
            // so later tests inherit neither the off category nor the AND mode.
            try
            {
                CYDAVIKLog.Log(category, "hidden");
                // Turning on the caller's class (this test class's full name) shows the off
                // category again. ShowIfClassANDCategory then requires both switches, which hides
                // it once more.
                CYDAVIKLog.ClassLogsOn(typeof(CYDAVIKLogTests).FullName);
                CYDAVIKLog.Log(category, "shown by class");
                CYDAVIKLog.ShowIfClassANDCategory();
                CYDAVIKLog.Log(category, "hidden again");
            }
            finally { CYDAVIKLog.LoadConfig(true); }

            Assert.Equal(new[] { "shown by class" }, m_logs.Select(l => l.text).ToArray());
        }
    }
}
