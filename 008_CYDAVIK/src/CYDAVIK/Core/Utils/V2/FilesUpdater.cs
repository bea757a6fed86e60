using System;
using System.IO;
using BestHTTP;

namespace CYDAVIK.Core.Utils.V2
{
    public class FilesUpdater : BaseUpdater<FilesUpdater>
    {
        public FilesUpdater() { }

        /// <summary>
        /// Fetches one file synchronously, saves it under the name the server gives, then hands the
        /// next queued URL back to this same method, so a queue is worked through one file at a
        /// time.
        /// </summary>
        protected override void Download(string url, string pathToSave) 
        {
            HTTPResponse response = new Uri(url).DownloadContent();
            // A failed request has no response: this download thread ends there.
            if (response == null) return;
            // The count goes up before the file is written, so progress reports a file as done
            // while its bytes are still being saved.
            m_downloadedFiles += 1;
            CheckProgress();
            SaveFile(Path.GetFileName(response.GetFilename()), pathToSave, response.Data);
            CheckQueue((s) => {Download(s, pathToSave);});
        }


    } //class
} //ns
