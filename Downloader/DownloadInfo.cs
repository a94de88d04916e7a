/*
 * Carries one progress snapshot from the download side to DownloadForm: the status, the clamped
 * percentage of the current file, the total bytes so far, the current file's length and any
 * exception. ProcessProgressMethod reads these on each update, and ProcessTerminateMethod stores
 * the final snapshot.
 */
using System;

namespace Downloader
{
    public class DownloadInfo
    {
        private int FfileDownloadPercent;
        private DownloadStatus FdownloadStatus;
        /// <summary>
        /// Held as Int64, the form's type for sizes, so counts past 2 GB do not wrap.
        /// </summary>
        private Int64 FtotalDownloadedBytes;
        private Int64 FcurrentFileLength;
        private Exception Fexception;

        public DownloadStatus downloadStatus
        {
            get { return FdownloadStatus; }
            set { FdownloadStatus = value; }
        }

        public int fileDownloadPercent
        {
            get { return FfileDownloadPercent; }
            // The value is clamped to 0–100 so it can be assigned straight to a bar with the
            // default range. Example: 130 is stored as 100.
            set
            {
                FfileDownloadPercent = value;
                if (FfileDownloadPercent < 0)
                    FfileDownloadPercent = 0;
                if (FfileDownloadPercent > 100)
                    FfileDownloadPercent = 100;
            }
        }

        public Int64 totalDownloadedBytes
        {
            get { return FtotalDownloadedBytes; }
            set { FtotalDownloadedBytes = value; }
        }

        public Int64 currentFileLength
        {
            get { return FcurrentFileLength; }
            set { FcurrentFileLength = value; }
        }

        public Exception exception
        {
            get { return Fexception; }
            set { Fexception = value; }
        }
    }
}
