using System.Collections.Generic;
using System;

namespace CYDAVIK.Core.Utils.V2
{

  /// <summary>
  /// Interface for updater
  /// </summary>
  public interface IUpdater
  {
    /// <summary>
    /// Method that gets called when download is completed
    /// </summary>
    Action onDownloadComplete { get; set; }
    
    /// <summary>
    /// Method that gets called when progress updates
    /// </summary>
    Action<int, int> onDownloadProgress { get; set; }
    
    /// <summary>
    /// Total files for this download task
    /// </summary>
    int totalFiles { get; }

    /// <summary>
    /// Current completed downloaded file count
    /// </summary>
    int downloadedFiles { get; }

    /// <summary>
    /// Number of download queues
    /// </summary>
    int queueSize { get; set; }


    /// <summary>
    /// Method to start download
    /// </summary>
    /// <param name="urls"></param>
    /// <param name="pathToSave"></param>
    void Download(List<string> urls, string pathToSave);
  }
}
