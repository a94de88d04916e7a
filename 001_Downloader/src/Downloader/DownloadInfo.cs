using System;

namespace Downloader
{
    public class DownloadInfo
    {
        private int FfileDownloadPercent;
        private DownloadStatus FdownloadStatus;
        /// <summary>
        /// Held as int, so the count wraps past about 2 GB; the form widens it to Int64 only after
        /// reading it.
        /// </summary>
        private int FtotalDownloadedBytes;
        private int FcurrentFileLength;
        private Exception Fexception;

        public DownloadStatus downloadStatus
        {
            get { return FdownloadStatus; }
            set { FdownloadStatus = value; }
        }

        public int fileDownloadPercent
        {
            get { return FfileDownloadPercent; }
            set
            {
                FfileDownloadPercent = value;
                // Clamped to 0..100 so the value can go straight into a ProgressBar.Value, which
                // throws outside its Minimum..Maximum range.
                if (FfileDownloadPercent < 0)
                    FfileDownloadPercent = 0;
                if (FfileDownloadPercent > 100)
                    FfileDownloadPercent = 100;
            }
        }

        public int totalDownloadedBytes
        {
            get { return FtotalDownloadedBytes; }
            set { FtotalDownloadedBytes = value; }
        }

        public int currentFileLength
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
