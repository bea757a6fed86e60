/*
 * Root object of the device threshold JSON, holding the list of device entries.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;


namespace CYDAVIK.Memory.V1
{
    public class MemoryManagerData
    {
        [JsonProperty("devices")]
        public IList<Device> devices;
    }
}
