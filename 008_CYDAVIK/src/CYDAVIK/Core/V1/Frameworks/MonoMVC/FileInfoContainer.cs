namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// The list of content files with their hashes.
    /// </summary>
    public class FileInfoContainer : SerializableContainer<FileInfo>
    {
        /// <summary>
        /// True when this list has no entry for the same file or has it with another hash.
        /// </summary>
        public bool DoesSameFileNeedToBeUpdated(FileInfo remoteInfo)
        {
            foreach (var info in children.Values)
            {
                if (info.IsSameFile(remoteInfo))
                {
                    return info.hash != remoteInfo.hash;
                }
            }
            return true;
        }
    }
}
