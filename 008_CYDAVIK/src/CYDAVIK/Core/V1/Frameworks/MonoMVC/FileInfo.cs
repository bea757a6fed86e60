/*
 * Serializable record that locates a content file by four path parts plus a hash. IsSameFile
 * compares only the path parts, so two versions of one file with different hashes still count as
 * the same file.
 */
namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// One content file, stored at modelName/subFolderName/documentName/fileName, with the hash
    /// of its current version.
    /// </summary>
    public class FileInfo : SerializableObject
    {
        public string modelName { get; set; }
        public string subFolderName { get; set; }
        public string documentName { get; set; }
        public string fileName { get; set; }
        public string hash { get; set; }

        public bool IsSameFile(FileInfo other)
        {
            return modelName == other.modelName && subFolderName == other.subFolderName
                && documentName == other.documentName && fileName == other.fileName;
        }

        public override string ToString()
        {
            // Prints the four parts joined by '/' with the hash in parentheses, e.g. m/s/d/f (h).
            return string.Format("{0}/{1}/{2}/{3} ({4})", modelName, subFolderName, documentName, fileName, hash);
        }
    }
}
