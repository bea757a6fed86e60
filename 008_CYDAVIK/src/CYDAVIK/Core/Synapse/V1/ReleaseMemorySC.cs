/*
 * Message asking the memory manager to unload unused resources, collect garbage, or both,
 * optionally at once.
 */
namespace CYDAVIK.Core.Synapse.V1
{
    public class ReleaseMemorySC : SynapseCommand
    {
        public bool m_immediate;
        public bool m_garbageCollect;
        public bool m_resourceUnload;

        /// <summary>
        /// Only resource unloading must be chosen; collection and immediacy default to off.
        /// </summary>
        public ReleaseMemorySC(bool resourceUnload, bool garbageCollect = false, bool immediate = false)
        {
            m_resourceUnload = resourceUnload;
            m_garbageCollect = garbageCollect;
            m_immediate = immediate;
        }
    }
}
