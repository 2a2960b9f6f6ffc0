/*
 * Serves as the view model for one open log, tracking the file name, the saved and busy flags and
 * the current Report, with change notifications for each. Pasted text is parsed on a
 * BackgroundWorker. It is merged into the current report when the headers match, or replaces it
 * after a mismatch event. Open and Save go through a WodlogArchive on CurrentFilename. The worker
 * and NewDocument both lock ReportPool.Instance and then CurrentReportSyncLock, so the pool and
 * the report change together.
 */
using System;
using System.Windows;
using System.ComponentModel;
using WodlogLibrary;
using WodlogWpfGui.Models;
using System.Threading;

namespace WodlogWpfGui
{
    public class WodlogEditor : INotifyPropertyChanged
    {
        /// <summary>
        /// Raised after a parse that produced no new Report, so listeners can redraw data that
        /// changed in place.
        /// </summary>
        public event Action ManualRefresh;
        /// <summary>
        /// Raised on the worker thread when a header does not fit the current report; handlers set
        /// AbortParsing to keep the current report.
        /// </summary>
        public event Action<ReportMismatchEventArgs> ReportMismatch;

        private string _currentFilename;
        private bool _isSaved = true;
        private bool _isBusy;
        private BackgroundWorker _parseWorker = new BackgroundWorker();
        private Report _currentReport;

        public WodlogEditor()
        {
            _parseWorker.DoWork += ParseWorker_DoWork;
            _parseWorker.RunWorkerCompleted += ParseWorker_RunWorkerCompleted;
        }

        #region Properties

        public string CurrentFilename
        {
            get { return _currentFilename; }
            set
            {
                if (_currentFilename != value)
                {
                    _currentFilename = value;
                    OnPropertyChanged("CurrentFilename");
                }
            }
        }

        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                if (_isBusy != value)
                {
                    _isBusy = value;
                    OnPropertyChanged("IsBusy");
                }
            }
        }

        public bool IsSaved
        {
            get { return _isSaved; }
            set
            {
                if (_isSaved != value)
                {
                    _isSaved = value;
                    OnPropertyChanged("IsSaved");
                }
            }
        }

        public Report CurrentReport
        {
            get { return _currentReport; }
            set
            {
                if (_currentReport != value)
                {
                    _currentReport = value;
                    // Any change of report marks the document unsaved, so code that loads a saved
                    // report must set IsSaved afterwards, as Open does.
                    IsSaved = false;
                    OnPropertyChanged("CurrentReport");
                }
            }
        }

        #endregion

        #region Events

        private void OnManualRefresh()
        {
            if (ManualRefresh != null)
                ManualRefresh();
        }

        private void OnReportMismatch(ReportMismatchEventArgs e)
        {
            if (ReportMismatch != null)
                ReportMismatch(e);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Parses the text.
        /// </summary>
        /// <param name="reportText">The report text.</param>
        /// <param name="result">The result.</param>
        private void Parse(String reportText, ParserResult result)
        {
            ParseError[] errors = null;
            
			// no report has been parsed yet, so we can just go for it
            if (CurrentReport == null)
            {
                // since it is a new one, we need to create a new instance
                result.Report = Report.New(reportText);
                
                string mismatch = null;
                // The identifier is discarded here because there is no current report to compare
                // it with.
                result.Report.ParseHeader(reportText, out mismatch);
                result.Report.Parse(reportText, out errors);
            }
            else
            {
				// try parse the header and see if reports match
                String newReportIdentifier;
                bool compatible = CurrentReport.ParseHeader(reportText, out newReportIdentifier);

                // On a match, the text goes into the existing report and result.Report stays null,
                // so the completion handler raises ManualRefresh rather than replacing the report.
                if(compatible)
				{
					// if current report and the new one matches
					// just go with the old one
					CurrentReport.Parse(reportText, out errors);
					IsSaved = false;
				} else {
					// If they do not match raise an event
					// with both identifiers
					
                     var raiseMismatch = new ReportMismatchEventArgs(newReportIdentifier);
                     OnReportMismatch(raiseMismatch);
                     
                     // An abort returns with result.Report and Errors both null, which the
                     // completion handler also treats as a refresh.
                     if(raiseMismatch.AbortParsing)
                         return;

					// try parse it again
                     NewDocument();
                     Parse(reportText, result);
                     return;
				}
            }
            result.Errors = errors;
        }

        void ParseWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            var text = e.Argument as String;
            var result = new ParserResult();
            e.Result = result;
                
            // A non-string argument also ends here: the exception reaches the completion handler
            // as e.Error, which shows it in a message box before reading any result.
            if (text == null) throw new ArgumentNullException("e.Argument");
           
            
            // Takes the locks in the same order as NewDocument, pool first and then the report
            // lock, so the two cannot deadlock against each other.
            Monitor.Enter(ReportPool.Instance);
            try
            {   
                Monitor.Enter(CurrentReportSyncLock);
                try
                {
                    Parse(text, result);
                }
                finally { Monitor.Exit(CurrentReportSyncLock); }
            }
            finally { Monitor.Exit(ReportPool.Instance); }
        }

        void ParseWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            IsBusy = false;
            
            if (e.Error != null)
            {
                MessageBox.Show(Properties.Resources.UnhandledErrorWhileParsing + e.Error.Message, Properties.Resources.ErrorReading, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            ParserResult result = e.Result as ParserResult;
            if (result.Report == null)
            {
                // if parsing was aborted because of buttons pressed in the 
                // grouping report, refresh it manually
                OnManualRefresh();
            }
            else
            {
                // A newly created report becomes current, which marks it unsaved, and is then
                // registered in the pool.
                CurrentReport = result.Report;
                ReportPool.Instance.Add(CurrentReport);
            }

            // Parse errors are listed one per line in an ErrorReport dialog after the report
            // itself has been applied.
            if (result.Errors != null && result.Errors.Length > 0)
            {
                var sb = new System.Text.StringBuilder();

                foreach (ParseError item in result.Errors)
                {
                    sb.AppendLine(item.ToString());
                }

                ErrorReport err = new ErrorReport();
                err.ErrorDetails = sb.ToString();
                err.ShowDialog();
            }
        }

        /// <summary>
        /// Report is set only when a new report was created.
        /// </summary>
        private class ParserResult
        {
            public ParseError[] Errors { get; set; }
            public Report Report { get; set; }
        }

        #region Document related Methods

        /// <summary>
        /// IsSaved is set explicitly because the CurrentReport setter does nothing when the report
        /// was already null.
        /// </summary>
        public void NewDocument()
        {
            Monitor.Enter(ReportPool.Instance);
            try
            {
                Monitor.Enter(CurrentReportSyncLock);
                try
                {
                    CurrentReport = null;
                    IsSaved = false;
                    ReportPool.Instance.Clear();
                }
                finally { Monitor.Exit(CurrentReportSyncLock); }
            }
            finally { Monitor.Exit(ReportPool.Instance); }
        }

        /// <summary>
        /// Starts a new document and then reads a BZip2 archive from CurrentFilename, and
        /// FileMode.Open throws if the file is missing; the archive is returned so that Save can
        /// write through it.
        /// </summary>
        public WodlogArchive Open()
        {
            WodlogArchive archive = null;
            NewDocument();

            using (var stream = new System.IO.FileStream(CurrentFilename, System.IO.FileMode.Open))
            {
                archive = new WodlogArchive();
                archive.Stream = stream;
                archive.Compression = WodlogArchive.CompressionType.BZip2;
                archive.ReadFrom();

                CurrentReport = archive.Report;
                // Set after CurrentReport, because its setter has just marked the document
                // unsaved.
                IsSaved = true;

                if (CurrentReport != null)
                    ReportPool.Instance.Add(CurrentReport);
            }

            return archive;
        }

        public void ParseText(String reportText)
        {
            // While a parse runs, a ContextIdle DispatcherTimer checks every 10 ms and retries
            // once the worker is free; each busy call starts its own timer, and a retry that finds
            // the worker taken again starts another.
            if (_parseWorker.IsBusy)
            {
                var timer = new System.Windows.Threading.DispatcherTimer(System.Windows.Threading.DispatcherPriority.ContextIdle);
                timer.Tick += (e,h) => 
                    {
                        if (!_parseWorker.IsBusy)
                        {
                            timer.Stop();
                            ParseText(reportText);
                        }
                    };
                timer.Interval = TimeSpan.FromMilliseconds(10);
                timer.Start();

                return;
            }

            IsBusy = true;
            _parseWorker.RunWorkerAsync(reportText);
        }

        /// <summary>
        /// Returns false for a null archive and writes nothing; otherwise it overwrites
        /// CurrentFilename with the current report, using the archive's settings.
        /// </summary>
        public bool Save(WodlogArchive archive)
        {
            if (archive == null)
                return false;

            try
            {
                using (var stream = new System.IO.FileStream(CurrentFilename, System.IO.FileMode.Create))
                {
                    archive.Report = CurrentReport;
                    archive.Stream = stream;
                    archive.WriteTo();
                }
            }
            catch (Exception)
            {
                // Rethrown unchanged, so IsSaved keeps its old value when writing fails.
                throw;
            }

            IsSaved = true;
            return true;
        }

        #endregion



        #endregion

        #region Parallelism
        protected internal object CurrentReportSyncLock = new Object();
        #endregion
        
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
