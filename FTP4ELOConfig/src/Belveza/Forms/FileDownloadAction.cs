using System;
using System.IO;
using System.Net;
using System.Windows.Forms;

namespace Belveza.Forms
{
    /// <summary>
    /// The download of one file by a StatusDialog, into the temp folder under the URL's file name.
    /// </summary>
    public class FileDownloadAction
    {
        public FileDownloadAction(string url)
        {
            Url = url;
            DestinationFile = new FileInfo(Path.Combine(Path.GetTempPath(), url.Substring(url.LastIndexOf('/') + 1)));
        }

        public string Url { get; private set; }

        public bool Success { get; private set; }

        public FileInfo DestinationFile { get; private set; }

        public Exception LastException { get; private set; }

        /// <summary>
        /// Starts the download, shows its progress on the bar and calls done when it has ended.
        /// </summary>
        public void Start(ProgressBar progress, Action done)
        {
            WebClient client = new WebClient();
            client.DownloadProgressChanged += (sender, e) => progress.Value = e.ProgressPercentage;
            client.DownloadFileCompleted += (sender, e) =>
            {
                client.Dispose();
                LastException = e.Error;
                Success = e.Error == null;
                DestinationFile.Refresh();
                done();
            };
            client.DownloadFileAsync(new Uri(Url), DestinationFile.FullName);
        }
    }
}
