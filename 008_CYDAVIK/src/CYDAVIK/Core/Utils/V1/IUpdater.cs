/*
 * Downloads a list of URLs to a save path, with settable completion and progress callbacks, file
 * counts and a queue size.
 */
using System.Collections.Generic;
using System;

namespace CYDAVIK.Core.Utils.V1
{
  public interface IUpdater
  {
    System.Action onDownloadComplete { get; set; }
    System.Action<int, int> onDownloadProgress { get; set; }
    int totalFiles { get; }
    int downloadedFiles { get; }
    int queueSize { get; set; }

    void Download(List<string> urls, string pathToSave);
  }
}
