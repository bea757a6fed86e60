using System;
using System.IO;
using CYDAVIK.Core.Synapse.V1;
using UnityEngine;
using Xunit;

namespace CYDAVIK.Tests.Services
{
    /// <summary>The memory manager's heap check against the device thresholds of MemoryManager/MemoryManagerDevices.</summary>
    public class MemoryThresholdTests : IDisposable
    {
        /// <summary>This machine's own copy of the thresholds (the build's Resources under the data root come first).</summary>
        static readonly string Devices = Path.Combine(Path.GetDirectoryName(Application.persistentDataPath), "Resources", "!PrefabsForBuildOnly",
            "MemoryManager", "MemoryManagerDevices.json");

        public MemoryThresholdTests() { EngineLoop.Reset(); }

        public void Dispose()
        {
            File.Delete(Devices);
            EngineLoop.Reset();
        }

        [Fact]
        public void ADevicesOwnThresholdOverridesTheDefaultAndNearItMemoryIsReleased()
        {
            // The default (first) entry turns the check off; this device's entry lies above any heap, so the heap is always near it.
            Directory.CreateDirectory(Path.GetDirectoryName(Devices));
            File.WriteAllText(Devices, "{ \"devices\": [ { \"device_type\": \"default\", \"memory_threshhold\": 0 }, { \"device_type\": \"" +
                SystemInfo.deviceName + "\", \"memory_threshhold\": 4294967295 } ] }");
            App.Boot();
            ReleaseMemorySC released = null;
            int collections = 0;
            Transmitter.instance.AddListener<ReleaseMemorySC>(c => released = c);
            // The heap is compared every 5 s; the collections are counted up to the frame of the release.
            App.Run(() => { if (released == null) collections = GC.CollectionCount(2); return released != null; }, "the release", 400);
            Assert.True(released.m_immediate && released.m_garbageCollect && released.m_resourceUnload);
            // Immediate: the memory is collected at once.
            EngineLoop.RunFrames(2);
            Assert.True(GC.CollectionCount(2) > collections);
        }
    }
}
