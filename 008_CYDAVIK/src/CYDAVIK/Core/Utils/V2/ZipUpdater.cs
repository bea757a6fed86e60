/*
 * Downloads zip archives and unpacks them into a folder. Download blocks on DownloadContent,
 * counts the archive and calls CheckProgress before extracting, writes every entry that resolves
 * inside the folder, then hands CheckQueue a callback that repeats these steps for another URL
 * into the same folder.
 */
using System;
using System.IO;
using BestHTTP;
using Ionic.Zip;

namespace CYDAVIK.Core.Utils.V2
{
    public class ZipUpdater : BaseUpdater<ZipUpdater>
    {
        ZipUpdater() { }
       
        protected override void Download(string url, string pathToSave) 
        {
            HTTPResponse response = new Uri(url).DownloadContent();
            // A failed request has no response: this download thread ends there.
            if (response == null) return;
                        
            m_downloadedFiles += 1;
            CheckProgress();

            using (var stream = new MemoryStream(response.Data))
            using (var archive = ZipFile.Read(stream))
            {
                SaveArchieveEntries(archive, pathToSave);
            }
            CheckQueue((s) => {Download(s, pathToSave);});
        }

        private void SaveArchieveEntries(ZipFile zipFile, string pathToSave)
        {
            foreach (ZipEntry e in zipFile)
            {
                if (!IsInsideFolder(pathToSave, e.FileName))
                {
                    continue;
                }
                if(e.IsDirectory) 
                {
                    Directory.CreateDirectory(Path.Combine(pathToSave, e.FileName));
                    continue;
                }
                var stream = new MemoryStream();
                zipFile[e.FileName].Extract(stream);
                SaveFile(e.FileName, pathToSave, stream.ToArray());
             }
        }

        /// <summary>
        /// Compares full paths by ordinal prefix: with baseFolder "/data/cache", entry "a/b.png"
        /// resolves to "/data/cache/a/b.png" and passes, while "../etc/x" resolves to "/data/etc/x"
        /// and fails. The appended separator stops "/data/cache2" from matching; an empty folder
        /// means the current directory.
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string entryName)
        {
            string basePath = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                basePath += Path.DirectorySeparatorChar;
            }
            string fullPath = Path.GetFullPath(Path.Combine(basePath, entryName));
            return fullPath.StartsWith(basePath, StringComparison.Ordinal);
        }
    } //class
} //ns
