using System;
using System.IO;

namespace Belveza.Forms
{
    /// <summary>
    /// The download of one file by a StatusDialog. Placeholder until issue 7: FTP4ELOConfig: support tool, update check and JDK download.
    /// </summary>
    public class FileDownloadAction
    {
        public bool Success { get; private set; }

        public FileInfo DestinationFile { get; private set; }

        public Exception LastException { get; private set; }
    }
}
