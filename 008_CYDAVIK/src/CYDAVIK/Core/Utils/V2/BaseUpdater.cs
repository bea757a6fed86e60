using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace CYDAVIK.Core.Utils.V2
{
    /// <summary>
    /// Shared queue work of the updaters: the URLs are worked through by queueSize background
    /// workers, each downloading one URL at a time (the subclass's Download) and then taking the
    /// next from the queue. onDownloadComplete fires once, when the last worker finds the queue empty.
    /// </summary>
    public abstract class BaseUpdater<T> : IUpdater where T : BaseUpdater<T>
    {
        private readonly object m_lock = new object();
        private readonly Queue<string> m_queue = new Queue<string>();
        private int m_activeWorkers;

        protected int m_totalFiles;
        protected int m_downloadedFiles;

        public Action onDownloadComplete { get; set; }
        public Action<int, int> onDownloadProgress { get; set; }
        public int totalFiles { get { return m_totalFiles; } }
        public int downloadedFiles { get { return m_downloadedFiles; } }
        public int queueSize { get; set; } = 1;

        public void Download(List<string> urls, string pathToSave)
        {
            lock (m_lock)
            {
                m_totalFiles = urls.Count;
                m_downloadedFiles = 0;
                m_queue.Clear();
                foreach (string url in urls)
                {
                    m_queue.Enqueue(url);
                }
                m_activeWorkers = Math.Max(1, Math.Min(queueSize, m_queue.Count));
            }

            if (urls.Count == 0)
            {
                m_activeWorkers = 0;
                onDownloadComplete?.Invoke();
                return;
            }

            for (int i = 0, workers = m_activeWorkers; i < workers; i++)
            {
                new Thread(() => CheckQueue((s) => { Download(s, pathToSave); })) { IsBackground = true }.Start();
            }
        }

        /// <summary>
        /// Downloads one URL into pathToSave; must call CheckQueue when done to go on.
        /// </summary>
        protected abstract void Download(string url, string pathToSave);

        /// <summary>
        /// Reports the downloaded count against the total.
        /// </summary>
        protected void CheckProgress()
        {
            onDownloadProgress?.Invoke(m_downloadedFiles, m_totalFiles);
        }

        /// <summary>
        /// Hands the next queued URL to next; when the queue is empty this worker stops, and the
        /// last worker to stop reports the download as complete.
        /// </summary>
        protected void CheckQueue(Action<string> next)
        {
            string url = null;
            bool complete = false;
            lock (m_lock)
            {
                if (m_queue.Count > 0)
                {
                    url = m_queue.Dequeue();
                }
                else
                {
                    m_activeWorkers--;
                    complete = m_activeWorkers == 0;
                }
            }

            if (url != null)
            {
                next(url);
            }
            else if (complete)
            {
                onDownloadComplete?.Invoke();
            }
        }

        /// <summary>
        /// Writes the bytes to pathToSave/fileName, creating the folders on the way.
        /// </summary>
        protected void SaveFile(string fileName, string pathToSave, byte[] data)
        {
            string fullPath = Path.Combine(pathToSave, fileName);
            string folder = Path.GetDirectoryName(fullPath);
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
            File.WriteAllBytes(fullPath, data);
        }
    }
}
