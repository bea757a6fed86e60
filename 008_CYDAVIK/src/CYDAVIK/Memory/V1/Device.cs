/*
 * JSON entry pairing a device name with the heap headroom threshold that MemoryManager checks
 * against.
 */
using Newtonsoft.Json;
using System;

namespace CYDAVIK.Memory.V1
{
    public class Device
    {

        [JsonProperty("device_type")]
        public string device_type;

        [JsonProperty("memory_threshhold")]
        public uint memory_threshhold;
    }
}
