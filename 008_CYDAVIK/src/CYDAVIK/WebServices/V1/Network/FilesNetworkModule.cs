/*
 * Refreshes local content files under the streaming-assets folder from server downloads and
 * reports progress and completion through callbacks. The bulk methods take a FileInfoContainer
 * listing and request each listed file through UpdateOneByteFileFromServer or
 * UpdateOneConfigFileFromServer. They check the combined relative path and write accepted results
 * through FileSystem.instance. Each method keeps its own counts of successes, failures and
 * outstanding requests in locals captured by its callbacks. Progress reports how many files have
 * been processed against the listing size, and completion reports the failure count against that
 * size; UpdateConfigFilesIfHashChanged skips entries that the local listing says need no update.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Frameworks.Serialization;
using System;
using System.IO;
using UnityEngine;
using FileInfo = CYDAVIK.Core.V1.Frameworks.MonoMVC.FileInfo;

namespace CYDAVIK.WebServices.V1.Network
{
    public class FilesNetworkModule
    {
        public FilesNetworkModule instance;

        /// <summary>
        /// Accepts only a non-empty, non-rooted path with no segment exactly equal to "..",
        /// splitting on both separator characters. For example, "docs/a.json" passes, while
        /// "docs/../a.json" and "/a.json" fail; "a..b" passes because that segment is not exactly
        /// "..".
        /// </summary>
        private static bool IsRelativeContentPath(string partialFilePath)
        {
            if (string.IsNullOrEmpty(partialFilePath) || Path.IsPathRooted(partialFilePath))
            {
                return false;
            }
            foreach (string segment in partialFilePath.Split(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar))
            {
                if (segment == "..")
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Takes the four path parts that the bulk methods later combine into the saved path.
        /// Callers count a request as done only when one of its two callbacks runs.
        /// </summary>
        public static void UpdateOneByteFileFromServer(string modelName, string subFolderName, string documentName, string fileName, Action<byte[]> externalCallback, Action<string> externalCallbackFail)
        {
        }

        public static void UpdateOneConfigFileFromServer(string modelName, string subFolderName, string documentName, string fileName, Action<string> externalCallback, Action<string> externalCallbackFail)
        {
        }


        /// <summary>
        /// Once the listing request succeeds, the file list is read from the FileInfoContainer
        /// stored in STREAMING_ASSETS under fileinfocontainer/initialdocs/model, not parsed from
        /// loadedText, and each entry is then fetched as bytes. If the listing request fails, the
        /// failure goes straight to failCallback and no progress or completion is reported.
        /// </summary>
        public static void UpdateAllConfigFiles(Action<Point> progressCallback, Action<Point> compliteCallback, Action<string> failCallback)
        {
            UpdateOneConfigFileFromServer("fileinfocontainer", "initialdocs", "model", "main.json",
            (loadedText) =>
            {
                string localFileInfoContainerFileName = "";
                FileInfoContainer remotefileInfoContainer = Loader.instance.LoadObjectInFolder(DocumentFolderType.STREAMING_ASSETS,
                        "fileinfocontainer", "initialdocs", "model", ref localFileInfoContainerFileName,
                        typeof(FileInfoContainer)) as FileInfoContainer;

                // fileCount is the full listing size and is the second value in every progress and
                // completion point.
                var fileCount = remotefileInfoContainer.children.Values.Count;
                var fileLoadedOK = 0;
                var fileLoadedFail = 0;
                // One pending slot is held by the request loop itself and released after it, so
                // completion fires once, after the last request has finished.
                var pendingRequests = 1;
                // Completion passes the failure count first. With three files and one failure,
                // progress reports 1, 2 and 3 of 3, and completion reports 1 of 3.
                Action finishOne = () =>
                {
                    if (--pendingRequests == 0 && compliteCallback != null)
                    {
                        compliteCallback.Invoke(new Point((fileLoadedFail), fileCount));
                    }
                };
                foreach (FileInfo info in remotefileInfoContainer.children.Values)
                {
                    Debug.Log("Send request for file = " + info);
                    // The counter is raised before the request so that a callback firing
                    // synchronously inside the call cannot bring it to zero while entries are
                    // still being sent.
                    pendingRequests++;
                    UpdateOneByteFileFromServer(info.modelName, info.subFolderName, info.documentName, info.fileName,
                        (loadedBytes2) =>
                        {
                            // The path is checked after combining because Path.Combine drops
                            // earlier parts when a later one is rooted, so a rooted file name
                            // would otherwise land outside the content folder.
                            string partialFilePath = Path.Combine(Path.Combine(Path.Combine(info.modelName, info.subFolderName), info.documentName), info.fileName);
                            if (!IsRelativeContentPath(partialFilePath))
                            {
                                Debug.LogError("Rejected file path outside content folder = " + partialFilePath);
                                if (progressCallback != null)
                                {
                                    // A rejected path counts as a failure, so the processed count
                                    // still advances and completion still fires.
                                    progressCallback.Invoke(new Point(++fileLoadedFail + fileLoadedOK, fileCount));
                                }
                                finishOne();
                                return;
                            }
                            // The file is saved relative to the STREAMING_ASSETS folder type, and
                            // the counter update and progress report come after the write.
                            FileSystem.instance.SaveBytesToFile(DocumentFolderType.STREAMING_ASSETS, partialFilePath, loadedBytes2);
                            if (progressCallback != null)
                            {
                                progressCallback.Invoke(new Point(++fileLoadedOK + fileLoadedFail, fileCount));
                            }
                            finishOne();
                        },
                        (loadedText3) =>
                        {
                            // The failure message is ignored; only the counters move.
                            if (progressCallback != null)
                            {
                                progressCallback.Invoke(new Point(++fileLoadedFail + fileLoadedOK, fileCount));
                            }
                            finishOne();
                        });
                }

                // This releases the slot taken at the start. With an empty listing it is the only
                // release, so completion fires at once with 0 of 0.
                finishOne();
            },
             failCallback);
        }

        /// <summary>
        /// Same flow as UpdateAllConfigFiles, except that each entry is fetched as text and written
        /// with SaveFile instead of as bytes.
        /// </summary>
        public static void UpdateAllTextConfigFiles(Action<Point> progressCallback, Action<Point> compliteCallback, Action<string> failCallback)
        {
            UpdateOneConfigFileFromServer("fileinfocontainer", "initialdocs", "model", "main.json",
            (loadedText) =>
            {
                string localFileInfoContainerFileName = "";
                FileInfoContainer remotefileInfoContainer = Loader.instance.LoadObjectInFolder(DocumentFolderType.STREAMING_ASSETS,
                        "fileinfocontainer", "initialdocs", "model", ref localFileInfoContainerFileName,
                        typeof(FileInfoContainer)) as FileInfoContainer;

                var fileCount = remotefileInfoContainer.children.Values.Count;
                var fileLoadedOK = 0;
                var fileLoadedFail = 0;
                var pendingRequests = 1;
                Action finishOne = () =>
                {
                    if (--pendingRequests == 0 && compliteCallback != null)
                    {
                        compliteCallback.Invoke(new Point((fileLoadedFail), fileCount));
                    }
                };
                foreach (FileInfo info in remotefileInfoContainer.children.Values)
                {
                    Debug.Log("Send request for file = " + info);
                    pendingRequests++;
                    UpdateOneConfigFileFromServer(info.modelName, info.subFolderName, info.documentName, info.fileName,
                        (loadedText2) =>
                        {
                            string partialFilePath = Path.Combine(Path.Combine(Path.Combine(info.modelName, info.subFolderName), info.documentName), info.fileName);
                            if (!IsRelativeContentPath(partialFilePath))
                            {
                                Debug.LogError("Rejected file path outside content folder = " + partialFilePath);
                                if (progressCallback != null)
                                {
                                    progressCallback.Invoke(new Point(++fileLoadedFail + fileLoadedOK, fileCount));
                                }
                                finishOne();
                                return;
                            }
                            FileSystem.instance.SaveFile(DocumentFolderType.STREAMING_ASSETS, partialFilePath, loadedText2);
                            if (progressCallback != null)
                            {
                                progressCallback.Invoke(new Point(++fileLoadedOK + fileLoadedFail, fileCount));
                            }
                            finishOne();
                        },
                        (loadedText3) =>
                        {
                            if (progressCallback != null)
                            {
                                progressCallback.Invoke(new Point(++fileLoadedFail + fileLoadedOK, fileCount));
                            }
                            finishOne();
                        });
                }

                finishOne();
            },
            failCallback);
        }

        /// <summary>
        /// Update only configuration files with another hash
        /// </summary>
        public static void UpdateConfigFilesIfHashChanged(FileInfoContainer localFileInfoContainer, FileInfoContainer remoteFileInfoContainer, Action<Point> progressCallback, Action<Point> compliteCallback, Action<string> failCallback)
        {
            // This counts every remote entry, including those skipped below. With five remote
            // files of which two changed, progress ends at 2 of 5 and completion reports failures
            // against 5.
            var fileCount = remoteFileInfoContainer.children.Values.Count;
            var fileLoadedOK = 0;
            var fileLoadedFail = 0;
            // One pending slot is held by the request loop itself and released after it, so
            // completion fires once, after the last request has finished.
            var pendingRequests = 1;
            Action finishOne = () =>
            {
                if (--pendingRequests == 0 && compliteCallback != null)
                {
                    compliteCallback.Invoke(new Point((fileLoadedFail), fileCount));
                }
            };
            foreach (FileInfo info in remoteFileInfoContainer.children.Values)
            {
                // A null local listing means nothing is skipped and every remote entry is
                // requested. Otherwise an entry is skipped when DoesSameFileNeedToBeUpdated
                // returns false for it.
                if ((localFileInfoContainer != null) && !localFileInfoContainer.DoesSameFileNeedToBeUpdated(info))
                {
                    continue;
                }

                Debug.Log("Send request for file = " + info);
                pendingRequests++;
                UpdateOneByteFileFromServer(info.modelName, info.subFolderName, info.documentName, info.fileName,
                    (loadedBytes2) =>
                    {
                        string partialFilePath = Path.Combine(Path.Combine(Path.Combine(info.modelName, info.subFolderName), info.documentName), info.fileName);
                        if (!IsRelativeContentPath(partialFilePath))
                        {
                            Debug.LogError("Rejected file path outside content folder = " + partialFilePath);
                            if (progressCallback != null)
                            {
                                progressCallback.Invoke(new Point(++fileLoadedFail + fileLoadedOK, fileCount));
                            }
                            finishOne();
                            return;
                        }
                        FileSystem.instance.SaveBytesToFile(DocumentFolderType.STREAMING_ASSETS, partialFilePath, loadedBytes2);
                        if (progressCallback != null)
                        {
                            progressCallback.Invoke(new Point(++fileLoadedOK + fileLoadedFail, fileCount));
                        }
                        finishOne();
                    },
                    (loadedText3) =>
                    {
                        if (progressCallback != null)
                        {
                            progressCallback.Invoke(new Point(++fileLoadedFail + fileLoadedOK, fileCount));
                        }
                        finishOne();
                    });
            }

            // This releases the loop's slot; if every entry was skipped, completion fires here
            // with 0 failures.
            finishOne();
        }
    }
}
