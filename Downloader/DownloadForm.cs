/*
 * Runs a modal dialog that shows progress for a list of downloads. A caller fills it through
 * startDownload, which builds a DownloadThreadClass, picks a one-bar or two-bar layout and then
 * blocks in ShowDialog. Load fills every visible text and format string through GlobalConstants,
 * and Shown then starts the worker thread on dThreadObj.downloadMethod. Progress, title and
 * completion come in through the three public delegate fields, which point at
 * ProcessProgressMethod, ProcessSetTitleMethod and ProcessTerminateMethod. The user cannot close
 * the form directly; a close attempt becomes a cancel request, and only ProcessTerminateMethod
 * closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using Spell.Properties;

namespace Downloader
{
    public partial class DownloadForm : Form
    {
        /// <summary>
        /// Gate read by DownloadForm_FormClosing: startDownload sets it to false, and only
        /// ProcessTerminateMethod sets it to true, just before calling Close.
        /// </summary>
        private bool canCloseForm;
        private spell.VariableSubstitute FvarSubstitute;

        /// <summary>
        /// Created and started in DownloadForm_Shown, so it exists only after the dialog is on
        /// screen.
        /// </summary>
        public Thread thread;
        /// <summary>
        /// These three delegates are assigned in startDownload, so they are null until that call.
        /// </summary>
        public ProcessProgressDelegate processProgress;
        public ProcessProgressDelegate processTerminate;
        public ProcessSetTitleDelegate processSetTitle;
        public DownloadThreadClass dThreadObj;
        /// <summary>
        /// startDownloadTime is the base for speed and remaining time. lastUpdateTime throttles
        /// screen updates. startDownload sets both to the same moment.
        /// </summary>
        public DateTime startDownloadTime;
        public DateTime lastUpdateTime;
        /// <summary>
        /// Divisor for the total bar and for the remaining-time figure. In two-bar mode it holds
        /// the caller's totalSize. In one-bar mode ProcessProgressMethod overwrites it with the
        /// current file length on each update.
        /// </summary>
        public Int64 estimatedSize;

        /// <summary>
        /// True when startDownload received a null totalSize; it hides the total bar and its label.
        /// </summary>
        private bool onlyOneProgressBar;
        private DownloadInfo FdownloadInfo;
        private ProcessProgressDelegate FdownloadCompleteEv;

        /// <summary>
        /// Format strings loaded in DownloadForm_Load and passed to string.Format by the service
        /// methods, so they must be loaded before the first progress update.
        /// </summary>
        public StringConstant downloadedSizeGBText;
        public StringConstant downloadedSizeMBText;
        public StringConstant downloadedSizeKBText;
        public StringConstant downloadedSizeBText;
        public StringConstant timeRemainingInfText;
        public StringConstant timeRemainingHourText;
        public StringConstant timeRemainingMinText;
        public StringConstant undefinedDownloadExceptionText;
        public StringConstant FileLabelText;

        public DownloadForm()
        {
            InitializeComponent();
            varSubstitute = null;
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            cancelDownload();
        }

        private void DownloadForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // While canCloseForm is false, the close is refused and turned into a cancel request,
            // so the dialog stays open until the termination path closes it.
            if (canCloseForm)
                e.Cancel = false;
            else
            {
                cancelDownload();
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Updates the bars and the status label from one DownloadInfo snapshot. Apart from the
        /// Init case, it redraws at most once per second.
        /// </summary>
        public void ProcessProgressMethod(DownloadInfo downloadInfo)
        {
            Int64 downloadedSize;
            Int32 perc;
            string PropertiesLabelText = null;
	
            // At Init no percentage is known yet, so the file bar shows an indeterminate marquee.
            if (downloadInfo.downloadStatus == DownloadStatus.Init)
                progressBarFile.Style = ProgressBarStyle.Marquee;
            else
            {
                DateTime now = DateTime.Now;

                TimeSpan deltaUpdateTime = now.Subtract(lastUpdateTime);
                // Throttle: updates that arrive within a second of the last accepted one are
                // dropped. Because lastUpdateTime starts equal to startDownloadTime, updates in
                // the first second are skipped as well.
                if (deltaUpdateTime.TotalSeconds > 1)
                {
                    lastUpdateTime = now;
                    downloadedSize = downloadInfo.totalDownloadedBytes;
                    progressBarFile.Style = ProgressBarStyle.Blocks;
                    progressBarFile.Value = downloadInfo.fileDownloadPercent;
                    if (!onlyOneProgressBar)
                    {
                        // Example: 600 MB downloaded against a 500 MB estimate gives 120, which is
                        // clamped to 100 so the bar's value stays within range.
                        perc = (int)(downloadedSize * 100 / estimatedSize);
                        if (perc > 100)
                        {
                            perc = 100;
                        }
                        progressBarTotal.Value = perc;
                    }
                    else
                    {
                        // With no caller total, the estimate follows the file currently being
                        // downloaded.
                        estimatedSize = downloadInfo.currentFileLength;
                    }
                    TimeSpan deltaT = now.Subtract(startDownloadTime);
                    // The elapsed time is rounded to whole seconds, and the label reads "remaining
                    // - size (speed)".
                    PropertiesLabelText = formatTimeRemaining(downloadedSize, estimatedSize, Convert.ToInt64(deltaT.TotalSeconds)) + " - "
                              + formatSize(downloadedSize, estimatedSize)
                              + formatSpeed(downloadedSize, Convert.ToInt64(deltaT.TotalSeconds));
                    PropertiesLabel.Text = PropertiesLabelText;
                }
            }
        }

        public void ProcessTerminateMethod(DownloadInfo downloadInfo)
        {
            // The info is stored before the event is raised, so handlers can also read it through
            // the downloadInfo property.
            FdownloadInfo = downloadInfo;
            raise_downloadCompleteEv(downloadInfo);

            IDisposable disposableThreadObj = dThreadObj as IDisposable;
            if (disposableThreadObj != null)
                disposableThreadObj.Dispose();
            // Must be set before Close. Otherwise DownloadForm_FormClosing would cancel the close
            // and request a cancel instead.
            canCloseForm = true;
            Close();
        }

        public void ProcessSetTitleMethod(string title)
        {
            // FileLabelText is loaded in DownloadForm_Load, so this must not run before the form
            // has loaded.
            FileLabel.Text = FileLabelText.value + title;
        }

        /// <summary>
        /// Copies the three lists into a new thread object, sets up the layout and blocks in
        /// ShowDialog until ProcessTerminateMethod closes the form. The worker thread starts later,
        /// from Shown.
        /// </summary>
        public void startDownload(List<string> URLs, List<string> Titles, List<string> DestFiles, ValueType totalSize)
        {
            processProgress = new ProcessProgressDelegate(ProcessProgressMethod);
            processTerminate = new ProcessProgressDelegate(ProcessTerminateMethod);
            processSetTitle = new ProcessSetTitleDelegate(ProcessSetTitleMethod);
            canCloseForm = false;
            dThreadObj = new DownloadThreadClass();
            dThreadObj.downloadForm = this;
            dThreadObj.downloadToCopyFile = true;
            dThreadObj.URLs.AddRange(URLs);
            dThreadObj.Titles.AddRange(Titles);
            dThreadObj.DestFiles.AddRange(DestFiles);

            // A null totalSize switches the form to one-bar mode. Any other value is unboxed as
            // int.
            if (totalSize != null)
            {
                estimatedSize = (int)totalSize;
                onlyOneProgressBar = false;
            }
            else
            {
                onlyOneProgressBar = true;
            }
            if (onlyOneProgressBar)
            {
                TotalProgresslabel.Visible = false;
                progressBarTotal.Visible = false;
                // In one-bar mode the status label moves up into the space freed by the hidden
                // total bar, and the form shrinks to match.
                PropertiesLabel.Top = 50;
                this.Height = 97;
            }

            DateTime now = DateTime.Now;
            startDownloadTime = now;
            lastUpdateTime = startDownloadTime;
            ShowDialog();
        }

        public void cancelDownload()
        {
            // Only raises a flag on the thread object and does not stop the thread itself.
            dThreadObj.needCancel = true;
        }

        public spell.VariableSubstitute varSubstitute
        {
            get { return FvarSubstitute; }
            set { FvarSubstitute = value; }
        }

        public event ProcessProgressDelegate downloadCompleteEv
        {
            // The accessors lock on this form instance, so adding and removing handlers from
            // different threads cannot lose a combined delegate.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                FdownloadCompleteEv = (ProcessProgressDelegate)Delegate.Combine(FdownloadCompleteEv, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                FdownloadCompleteEv = (ProcessProgressDelegate)Delegate.Remove(FdownloadCompleteEv, value);
            }
        }
        protected void raise_downloadCompleteEv(DownloadInfo downloadInfo)
        {
            // The handler is copied to a local first, so a removal on another thread between the
            // null check and the call cannot leave it null.
            ProcessProgressDelegate handler = FdownloadCompleteEv;
            if (handler != null)
            {
                handler(downloadInfo);
            }
        }
    
        public DownloadInfo downloadInfo
        {
            get { return FdownloadInfo; }
        }

        #region "Service methods"
        /// <summary>
        /// The unit is chosen from the estimate, not from the downloaded amount. Example: an
        /// estimate of 1,500,000 bytes takes the MB branch, showing 0.5 of 1.4 when 524,288 bytes
        /// are done.
        /// </summary>
        public string formatSize(Int64 sizeInBytes, Int64 estimatedSizeInBytes)
        {
            string totalProgressStr;
            if ((estimatedSizeInBytes / 1073741824L) >= 1)
            {
                totalProgressStr = string.Format(downloadedSizeGBText.value,
                  ((double)sizeInBytes) / 1073741824,
                  ((double)estimatedSizeInBytes) / 1073741824);
            }
            else if ((estimatedSizeInBytes / 1048576) >= 1)
            {
                totalProgressStr = string.Format(downloadedSizeMBText.value,
                   ((double)sizeInBytes) / 1048576,
                   ((double)estimatedSizeInBytes) / 1048576);
            }
            else if ((estimatedSizeInBytes / 1024) >= 1)
            {
                totalProgressStr = string.Format(downloadedSizeKBText.value,
                   ((double)sizeInBytes) / 1024,
                   ((double)estimatedSizeInBytes) / 1024);
            }
            else
            {
                totalProgressStr = string.Format(downloadedSizeBText.value, sizeInBytes, estimatedSizeInBytes);
            }
            return totalProgressStr;
        }

        public string formatTimeRemaining(Int64 downloadedSize, Int64 estimatedSize, Int64 TotalSecondsElapsed)
        {
            Int64 timeRemainingSec;
            string timeRemainingMsg;
            if (downloadedSize == 0)
            {
                timeRemainingMsg = timeRemainingInfText.value;
            }
            else
            {
                // Linear extrapolation from the average rate so far. Example: 25 of 100 MB done in
                // 30 s gives 75 * 30 / 25 = 90 s, shown as 1 Min, 30 Sec.
                timeRemainingSec = ((estimatedSize - downloadedSize) * TotalSecondsElapsed) / downloadedSize;
                // Estimates of 3,600,000 seconds or more are shown with the infinite-time text
                // instead of an hour count.
                if (timeRemainingSec >= 3600000)
                {
                    timeRemainingMsg = timeRemainingInfText.value;
                }
                else if (timeRemainingSec > 3600)
                {
                    timeRemainingMsg = string.Format(timeRemainingHourText.value, timeRemainingSec / 3600, (timeRemainingSec % 3600) / 60);
                }
                else
                {
                    timeRemainingMsg = string.Format(timeRemainingMinText.value, timeRemainingSec / 60, timeRemainingSec % 60);
                }
            }
            return timeRemainingMsg;
        }

        public string formatSpeed(Int64 downloadedSize, Int64 TotalSecondsElapsed)
        {
            int speed;
            string speedMsg;
            if (TotalSecondsElapsed == 0)
            {
                speedMsg = "0 b/s";
            }
            else
            {
                // Bytes are multiplied by 8, so the figure is an average in bits per second over
                // the whole download.
                speed = (int)((downloadedSize * 8) / TotalSecondsElapsed);

                if (speed >= 1048576)
                {
                    // Integer division truncates the value. Example: 3,000,000 b/s becomes 2 mb/s.
                    speedMsg = string.Format("({0:##0} mb/s )", (speed) / 1048576);
                }
                else if (speed >= 1024)
                {
                    speedMsg = string.Format("({0:##0} kb/s )", (speed) / 1024);
                }
                else
                {
                    speedMsg = string.Format("({0:##0} b/s )", speed);
                }
            }

            return speedMsg;
        }
#endregion

        private void DownloadForm_Load(object sender, EventArgs e)
        {
            // Every caption and format string is looked up by path with a built-in default. Load
            // runs before Shown, so they are ready before the worker thread starts.
            StringConstant FilePropertiesLabelText = GlobalConstants.newStringConstant("/root/console/DownloadForm/PropertiesLabel", "Connect...");
            StringConstant TotalProgresslabelText = GlobalConstants.newStringConstant("/root/console/DownloadForm/TotalProgresslabel", "Total Progress:");
            StringConstant DownloadFormText = GlobalConstants.newStringConstant("/root/console/DownloadForm/Caption", "Download form");
            FileLabelText = GlobalConstants.newStringConstant("/root/console/DownloadForm/FileLabel", "Download: ");
            undefinedDownloadExceptionText = GlobalConstants.newStringConstant("/root/console/DownloadForm/undefinedDownloadException", "Undefined download exception");
            downloadedSizeGBText = GlobalConstants.newStringConstant("/root/console/DownloadForm/downloadedSizeGB", "{0:##0.#} from {1:##0.#}GB");
            downloadedSizeMBText = GlobalConstants.newStringConstant("/root/console/DownloadForm/downloadedSizeMB", "{0:##0.#} from {1:##0.#}MB");
            downloadedSizeKBText = GlobalConstants.newStringConstant("/root/console/DownloadForm/downloadedSizeKB", "{0:##0.#} from {1:##0.#}KB");
            downloadedSizeBText = GlobalConstants.newStringConstant("/root/console/DownloadForm/downloadedSizeB", "{0:###} from {1:###}b");
            timeRemainingInfText = GlobalConstants.newStringConstant("/root/console/DownloadForm/timeRemainingInf", "Inf time remaining");
            timeRemainingHourText = GlobalConstants.newStringConstant("/root/console/DownloadForm/timeRemainingHour", "{0:###} Hours, {1:00} Min remaining");
            timeRemainingMinText = GlobalConstants.newStringConstant("/root/console/DownloadForm/timeRemainingMin", "{0:#0} Min, {1:00} Sec remaining");

            FileLabel.Text = FileLabelText.value;
            PropertiesLabel.Text = FilePropertiesLabelText.value;
            TotalProgresslabel.Text = TotalProgresslabelText.value;
            Text = DownloadFormText.value;
        }

        private void DownloadForm_Shown(object sender, EventArgs e)
        {
            // Starting the thread here, rather than in startDownload, ensures the dialog exists
            // before the thread runs.
            thread = new Thread(new ThreadStart(dThreadObj.downloadMethod));
            thread.Start();
        }
    }

    public partial class DownloadThreadClass
    {
        /// <summary>
        /// Holds the same form object as FdownloadForm, typed as ISynchronizeInvoke, which Form
        /// implements.
        /// </summary>
        private System.ComponentModel.ISynchronizeInvoke _synch;
        private Int64 totalBytesReaded;

        private DownloadForm FdownloadForm;
        private List<string> FURLs;
        private List<string> FTitles;
        private List<string> FDestFiles;
        private List<string> FDestStrings;
        private bool FdownloadToCopyFile;
        private bool FneedCancel;
        private DownloadInfo FdownloadInfo;
        public static Int32 dataArraySize = 1000;

        /// <summary>
        /// The lists start empty so that startDownload can fill them with AddRange.
        /// </summary>
        public DownloadThreadClass() : base()
        {
            FURLs = new List<string>();
            FTitles = new List<string>();
            FDestFiles = new List<string>();
            FDestStrings = new List<string>();
            FdownloadToCopyFile = false;
            FneedCancel = false;
        }

        public DownloadForm downloadForm
        {
            get
            {
                return FdownloadForm;
            }
            set
            {
                FdownloadForm = value;
                // Both fields are set together, so _synch always matches the assigned form.
                _synch = value;
            }
        }
        public List<string> Titles
        {
            get
            {
                return FTitles;
            }
        }
        public List<string> URLs
        {
            get
            {
                return FURLs;
            }
        }
        public List<string> DestFiles
        {
            get
            {
                return FDestFiles;
            }
        }
        public List<string> DestStrings
        {
            get
            {
                return FDestStrings;
            }
        }
        public bool downloadToCopyFile
        {
            get
            {
                return FdownloadToCopyFile;
            }
            set
            {
                FdownloadToCopyFile = value;
            }
        }
        public bool needCancel
        {
            get
            {
                return FneedCancel;
            }
            set
            {
                FneedCancel = value;
            }
        }
    }
	/// <summary>
	/// Each status has an explicit number. ProcessProgressMethod tests only Init.
	/// </summary>
	public enum DownloadStatus
	{
		Completed = 5,
		Error = 4,
		Canceled = 3,
		inProgress = 2,
		Init = 1,
		Undefined = 0
	}

    /// <summary>
    /// Used for progress updates, for termination and for the completion event alike.
    /// </summary>
    public delegate void ProcessProgressDelegate(DownloadInfo downloadInfo);

    public delegate void ProcessSetTitleDelegate(string title);

}
