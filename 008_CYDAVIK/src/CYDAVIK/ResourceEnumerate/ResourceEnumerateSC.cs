using System.Collections.Generic;
using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.ResourceEnumerate
{
    /// <summary>
    /// A resource enumerate answer has arrived: its payload (token, API domains and endpoints,
    /// actions, ...) and its layout maps.
    /// </summary>
    public class ResourceEnumerateSC : SynapseCommand
    {
        public ResourceEnumerateSC(ResourceEnumerateDataPayload payload, Dictionary<string, object> layout)
        {
            resourceData = payload;
            resourceLayout = layout;
        }

        public ResourceEnumerateDataPayload resourceData { get; private set; }

        public Dictionary<string, object> resourceLayout { get; private set; }
    }
}
