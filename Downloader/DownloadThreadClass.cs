/*
 * Downloads a list of URLs one after another on a worker thread, either into the destination files
 * or into memory as UTF-8 strings collected in FDestStrings. Every report to the form goes through
 * _synch.Invoke, so the form's processSetTitle, processProgress and processTerminate handlers run
 * on the form's thread. One DownloadInfo object is reused for every report and ends up carrying
 * the final status. FneedCancel is checked between files and between chunks, and any exception
 * ends the whole run as Error.
 */
using System;
using System.IO;
using System.Net;
using System.Text;

namespace Downloader
{
    public partial class DownloadThreadClass
    {
        /// <summary>
        /// Runs on the worker thread: downloads each URL in turn, reporting to the form's thread,
        /// and always finishes through processTerminate.
        /// </summary>
        public void downloadMethod()
        {
            // A fresh DownloadInfo and byte counter on every call, so a second run starts its
            // totals from zero instead of continuing the previous ones.
            FdownloadInfo = new DownloadInfo();
            totalBytesReaded = 0;
            try
            {
                // FTitles, and FDestFiles when writing to files, are read with the same index i,
                // so they need at least as many entries as FURLs.
                for (int i = 0; i < FURLs.Count && !FneedCancel; i++)
                {
                    string url = FURLs[i];
                    if (FdownloadForm.varSubstitute != null)
                        url = FdownloadForm.varSubstitute.substitute(url);

                    _synch.Invoke(FdownloadForm.processSetTitle, new object[] { FTitles[i] });
                    FdownloadInfo.downloadStatus = DownloadStatus.Init;
                    _synch.Invoke(FdownloadForm.processProgress, new object[] { FdownloadInfo });

                    WebRequest request = WebRequest.Create(url);
                    using (WebResponse response = request.GetResponse())
                    using (Stream input = response.GetResponseStream())
                    using (Stream output = FdownloadToCopyFile ? (Stream)new FileStream(FDestFiles[i], FileMode.Create) : new MemoryStream())
                    {
                        // ContentLength is -1 when the server sends no length; the percent
                        // calculation below then reports 0 for the whole file.
                        FdownloadInfo.currentFileLength = response.ContentLength;
                        byte[] data = new byte[dataArraySize];
                        long fileBytesReaded = 0;
                        int readed;
                        while (!FneedCancel && (readed = input.Read(data, 0, dataArraySize)) > 0)
                        {
                            output.Write(data, 0, readed);
                            fileBytesReaded += readed;
                            totalBytesReaded += readed;
                            FdownloadInfo.downloadStatus = DownloadStatus.inProgress;
                            // Example: 1024 of 2048 bytes gives 1024 * 100 / 2048 = 50. The
                            // multiply is done in long, so it cannot overflow on large files
                            // before the division.
                            FdownloadInfo.fileDownloadPercent = (FdownloadInfo.currentFileLength > 0) ? (int)(fileBytesReaded * 100L / FdownloadInfo.currentFileLength) : 0;
                            FdownloadInfo.totalDownloadedBytes = totalBytesReaded;
                            _synch.Invoke(FdownloadForm.processProgress, new object[] { FdownloadInfo });
                        }
                        if (!FdownloadToCopyFile)
                            FDestStrings.Add(Encoding.UTF8.GetString(((MemoryStream)output).ToArray()));
                    }
                }
                // Reached only when no exception was thrown; a cancel is reported as Canceled even
                // if some files had already finished.
                FdownloadInfo.downloadStatus = FneedCancel ? DownloadStatus.Canceled : DownloadStatus.Completed;
            }
            catch (Exception e)
            {
                FdownloadInfo.downloadStatus = DownloadStatus.Error;
                FdownloadInfo.exception = e;
            }
            // Outside the try, so the form is told that the run ended in every case, including
            // errors.
            _synch.Invoke(FdownloadForm.processTerminate, new object[] { FdownloadInfo });
        }
    }
}
