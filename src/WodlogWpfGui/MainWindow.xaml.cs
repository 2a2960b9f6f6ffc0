using System;
using System.IO.Pipes;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

using WodlogLibrary;
using WodlogWpfGui.Models;
using WodlogWpfGui.ViewModels;

using Forms = System.Windows.Forms;

namespace WodlogWpfGui
{
    public partial class MainWindow
    {
        #region Private attributes
        /// <summary>
        /// Passed to every QueryBaseViewModel created in InitializeViewModels.
        /// </summary>
        private HeroSelectionViewModel _heroSelectionViewModel;
        private QueryBaseViewModel _offensiveViewModel;
        private QueryBaseViewModel _defensiveViewModel;
        private QueryBaseViewModel _overviewViewModel;
        private QueryBaseViewModel _hpMpViewModel;
        private HeroListModel _heroList;
        #endregion

        #region Constructors
        /// <summary>
        /// The pipe read starts first so it overlaps window construction. SetGuiBusy must follow
        /// InitializeComponent, because it reads StatusBarProgress, which is null until then.
        /// </summary>
        public MainWindow()
        {
            // Call synchronous methods early to speed up Window appearance

            // See if we openging in pipe mode
            bool isPipeMode = WodlogArchive.PipeIsPending;

            // Pending pipe operation -> open pipe in separate thread
            if (isPipeMode)
            {
                // OpenFromPipeCallback always returns the GUI to idle, even when no report arrived
                // on the pipe.
                WodlogArchive.OpenFromPipeAsync(OpenFromPipeCallback);
            }

            // Create Editor
            InitializeEditor();

            // Draw appearance of window
            InitializeComponent();

            // Because we initialized the editor, we want to be in busy
            // state. SetGuiBusy will return immediately if idle.
            if (isPipeMode)
            {
                SetGuiBusy();
            }

            // Create HeroList and ViewModels
            InitializeViewModels();
        }
        #endregion       
        
        #region Properties
        /// <summary>
        /// Editor with wodlog report handling capabilities.
        /// </summary>
        public WodlogEditor Editor { get; set; }
        #endregion

        #region Methods: From Commands
        /// <summary>
        /// The report lock is taken here and released only in CloneCallback, so it stays held
        /// across the asynchronous write. Every Clone needs exactly one matching CloneCallback, or
        /// later lock users wait forever.
        /// </summary>
        private void Clone()
        {
            // Lock async execution. Otherwise background operations might alter
            // the Editor's Report while running on a new process :)
            SetGuiBusy();
            SetStatusText(Properties.Resources.CloningWindow);
            // Blocks the calling thread while another operation holds the report lock.
            System.Threading.Monitor.Enter(Editor.CurrentReportSyncLock);

            // Pipe current report to new process
            WodlogArchive archive = PrepareForPipe();
            archive.WriteToNewInstance(CloneCallback);
        }

        /// <summary>
        /// Monitor.Exit must run on the thread that called Monitor.Enter in Clone; otherwise it
        /// throws SynchronizationLockException.
        /// </summary>
        private void CloneCallback()
        {
            System.Threading.Monitor.Exit(Editor.CurrentReportSyncLock);
            SetGuiIdle();
        }
        #endregion

        #region Methods: General
        /// <summary>
        /// Invoked after opening, right before the visualisation of the
        /// report is refreshed. This method is responsible for updating the
        /// heroes selected by the viewmodels.
        /// </summary>
        /// <param name="archive">WodlogArchive just opened.</param>
        private void DisplayOpenedReport(WodlogArchive archive)
        {
            // Handle parameters
            if (archive == null)
            {
                throw new ArgumentNullException("archive");
            }
            // Tabs are matched by header text, so SelectedTab must equal a header exactly as
            // PrepareForFile or PrepareForPipe stored it. If no header matches, the current tab
            // stays selected.
            if (!String.IsNullOrEmpty(archive.SelectedTab))
            {
                // Queued to the dispatcher so that callers off the UI thread, such as the pipe
                // callback, never touch Tabs directly.
                Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                   (Action)(() =>
                    {
                        foreach (TabItem tab in Tabs.Items)
                        {
                            if ((string)tab.Header == archive.SelectedTab)
                            {
                                tab.IsSelected = true;
                            }
                        }
                    }));
            }
            // A null or empty hero list leaves the current selection unchanged.
            if (archive.SelectedHeroes != null)
            {
                if (archive.SelectedHeroes.Length > 0)
                {
                    // ContextIdle runs after the Normal priority tab switch above and after
                    // pending layout and rendering, so heroes are selected once the view has
                    // settled.
                    Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle,
                       (Action)(() =>
                        {
                            _heroSelectionViewModel.SetSelectedHeroes(archive.SelectedHeroes);
                        }));
                }
            }
        }

        /// <summary>
        /// Editor_PropertyChanged handles CurrentReport notifications from
        /// our Editor.
        /// </summary>
        private void Editor_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Any other property name is ignored.
            switch (e.PropertyName)
            {
                case "CurrentReport":
                    if (Editor.CurrentReport == null)
                    {
                        SetTitle(Properties.Resources.NewReport);
                    }
                    else
                    {
                        SetTitle(Editor.CurrentReport.ToString());
                    }
                    break;
                case "IsBusy":
                    if (Editor.IsBusy)
                    {
                        SetGuiBusy();
                    }
                    else
                    {
                        SetGuiIdle();
                    }
                    break;
            }
        }

        /// <summary>
        /// Inits our Editor main model.
        /// </summary>
        private void InitializeEditor()
        {
            // Create Editor
            Editor = new WodlogEditor();
           
            // Editor property changes are handled accordingly
            Editor.PropertyChanged += Editor_PropertyChanged;
            
            // Editor informs us if we need to renew viewmodels
            Editor.ManualRefresh += delegate()
            {
                // The hero list is refreshed before the view models so they query against current
                // heroes. _heroList is assigned only in InitializeViewModels, which runs after
                // this handler is attached.
                _heroList.Refresh();
                RefreshViewModels();
            };

            // Editor notifies us if the report was corrupt
            Editor.ReportMismatch += ReportMismatchQuestion;
        }

        /// <summary>
        /// Inits HeroList model and ViewModels.
        /// </summary>
        private void InitializeViewModels()
        {
            // Create HeroList
            _heroList = new HeroListModel();

            // Create ViewModels
            _heroSelectionViewModel = new HeroSelectionViewModel(HeroSelection, _heroList);
            // Each query view model gets its tab, the shared hero selection and its models; the
            // HP/MP tab takes only two models.
            _overviewViewModel = new QueryBaseViewModel(OverviewTab,
                                                        _heroSelectionViewModel,
                                                        new SkillCountModel(),
                                                        new InitiativeSumModel(),
                                                        new DamageSumModel());
            _offensiveViewModel = new QueryBaseViewModel(OffensiveTab,
                                                        _heroSelectionViewModel,
                                                        new SkillThrowModel(),
                                                        new SkillHitCountModel(),
                                                        new SkillDamageModel());
            _defensiveViewModel = new QueryBaseViewModel(DefensiveTab,
                                                         _heroSelectionViewModel,
                                                         new DefensiveThrowModel(),
                                                         new DefensiveHitCountModel(),
                                                         new DefensiveDamageModel());
            _hpMpViewModel = new QueryBaseViewModel(HPMPTab,
                                                    _heroSelectionViewModel,
                                                    new HitpointModel(),
                                                    new ManapointModel());
        }

        /// <summary>
        /// Callback for WodlogArchive.
        /// </summary>
        /// <param name="archive">Archive read from pipe.</param>
        private void OpenFromPipeCallback(WodlogArchive archive)
        {
            // When the pipe delivered no report, nothing is applied, but the GUI still goes idle
            // below.
            if (archive.Report != null)
            {
                // Lock the pool first (it is being read from more than one
                // thread), lock the editor second
                lock (ReportPool.Instance)
                {
                    lock (Editor.CurrentReportSyncLock)
                    {
                        Editor.CurrentReport = archive.Report;
                        ReportPool.Instance.Add(archive.Report);
                        // A report received from another instance counts as saved, so
                        // Window_Closing does not prompt for it.
                        Editor.IsSaved = true;
                    }
                }
                // Called outside the locks; it only queues dispatcher work.
                DisplayOpenedReport(archive);
            }
            SetGuiIdle();
        }

        /// <summary>
        /// Call async method to prevent blocking the UI.
        /// </summary>
        /// <param name="reportText">Text to be parsed.</param>
        private void ParseAsync(string reportText)
        {
            // BeginInvoke returns at once, so Paste finishes first. The AddingReport status text,
            // queued earlier at Normal priority, is shown before this Background item starts
            // parsing on the dispatcher thread.
            Dispatcher.BeginInvoke(DispatcherPriority.Background,
               (Action<string>)Editor.ParseText, reportText);
        }
        
        /// <summary>
        /// If we are doing file IO, existing filename is fetched from Editor,
        /// if nothing found by filename, a save dialog is opened. This method
        /// prepares WodlogArchive for read/write operation to a filestream.
        /// </summary>
        /// <returns>WodlogArchive prepared for file IO.</returns>
        private WodlogArchive PrepareForFile()
        {
            // Returns null when there is no filename and the user cancels the dialog.
            // ShowSaveDialog sets CurrentFilename before it calls back into this method, so the
            // nested call does not open a second dialog.
            if (String.IsNullOrEmpty(Editor.CurrentFilename) && !ShowSaveDialog())
            {
                // Some error, we cannot store the data. Show Save Dialog canceled.
                return null;
            }
            WodlogArchive archive = new WodlogArchive();
            // The same version string is written by PrepareForPipe.
            archive.Version = "0.1.0.0";
            archive.Report = Editor.CurrentReport;
            // Heroes are stored as their ToString text; DisplayOpenedReport passes these strings
            // to SetSelectedHeroes.
            archive.SelectedHeroes = _heroSelectionViewModel.ActiveHeroes.Select(x => x.ToString()).ToArray();
            // Requires a selected tab whose Header is a string; otherwise the cast throws.
            archive.SelectedTab = (string)((TabItem)Tabs.SelectedItem).Header;
            archive.Compression = WodlogArchive.CompressionType.BZip2;
            return archive;
        }

        /// <summary>
        /// This method prepares WodlogArchive for reading/writing report
        /// on a pipe. It will block UI until the operation is finished.
        /// </summary>
        /// <returns>Report stored in an archive.</returns>
        private WodlogArchive PrepareForPipe()
        {
            WodlogArchive archive = new WodlogArchive();
            archive.Version = "0.1.0.0";
            archive.Report = Editor.CurrentReport;
            archive.SelectedHeroes = _heroSelectionViewModel.ActiveHeroes.Select(x => x.ToString()).ToArray();
            archive.SelectedTab = (string)((TabItem)Tabs.SelectedItem).Header;
            // Apart from the missing filename check, this compression setting is the only
            // difference from PrepareForFile.
            archive.Compression = WodlogArchive.CompressionType.None;
            return archive;
        }

        /// <summary>
        /// This method refreshes view models after a refresh from Editor.
        /// </summary>
        private void RefreshViewModels()
        {
            _overviewViewModel.Refresh();
            _offensiveViewModel.Refresh();
            _defensiveViewModel.Refresh();
            _hpMpViewModel.Refresh();
        }
        
        /// <summary>
        /// In case somebody tries to paste an additional but broken report
        /// we notify him of this circumstance.
        /// </summary>
        /// <param name="e">AbortParsing is always false in args 
        /// coming from editor, but we might get an answer back.
        /// </param>
        private void ReportMismatchQuestion(ReportMismatchEventArgs e)
        {
            // Invoke, not BeginInvoke: the raising thread waits until the user answers, so
            // e.AbortParsing is set before control returns to the editor.
            Dispatcher.Invoke(DispatcherPriority.Normal,
                (Action)(() =>
                {
                    MessageBoxResult result;
                    // Ask user how to proceed
                    result = MessageBox.Show(String.Format(Properties.Resources.ReportMismatchSave,
                                                           Environment.NewLine,
                                                           e.Reason),
                                             Properties.Resources.ReportCouldNotBeAdded,
                                             MessageBoxButton.YesNoCancel,
                                             MessageBoxImage.Question);
                    // Yes button means invoke save dialog
                    switch (result)
                    {
                        // Decide if we may parse, no matter what
                        case MessageBoxResult.Cancel:
                            // Closing the message box also returns Cancel, which aborts parsing.
                            e.AbortParsing = true;
                            return;
                        // Accept that parsing may start
                        case MessageBoxResult.No:
                            e.AbortParsing = false;
                            return;
                        // Save if failed, no parsing, save succeeded: parsing
                        case MessageBoxResult.Yes:
                            // Parsing continues only if Save returns true.
                            e.AbortParsing = !Editor.Save(PrepareForFile());
                            return;
                    }
                })
            );
        }
        
        /// <summary>
        /// Change cursor and progress bar indicator from what it is to more
        /// busy.
        /// </summary>
        private void SetGuiBusy()
        {
            // The current value is checked now, but the write is queued to the UI thread. Two
            // quick calls can queue the same assignment twice, which has no further effect.
            if (Cursor != Cursors.AppStarting)
            {
                Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                   (Action)(() =>
                    {
                        Cursor = Cursors.AppStarting;
                    }));
            }
            if (!StatusBarProgress.IsIndeterminate)
            {
                Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                   (Action)(() =>
                    {
                        StatusBarProgress.IsIndeterminate = true;
                    }));
            }
        }
        
        /// <summary>
        /// Change cursor and progress bar indicator from what it is to no
        /// busy.
        /// </summary>
        private void SetGuiIdle()
        {
            if (Cursor != Cursors.Arrow)
            {
                Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                   (Action)(() =>
                    {
                        Cursor = Cursors.Arrow;
                    }));
            }
            if (StatusBarProgress.IsIndeterminate)
            {
                Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                   (Action)(() =>
                    {
                        StatusBarProgress.IsIndeterminate = false;
                    }));
            }
            // Always resets the status text, for example replacing CloningWindow once cloning
            // ends.
            SetStatusText(Properties.Resources.Ready);
        }

        /// <summary>
        /// Change statusbar text.
        /// </summary>
        /// <param name="text">Content of the statusbar.</param>
        private void SetStatusText(string text)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                (Action)(() =>
                {
                    StatusBarText.Text = text;
                }));
        }

        /// <summary>
        /// Append the application name to Window title.
        /// </summary>
        /// <param name="reportDescription">Description of the report.</param>
        private void SetTitle(string reportDescription)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                (Action)(() =>
                {
                    // Result: the description, a space, Resources.NDash, a space, then
                    // Resources.Wodlog.
                    Title = reportDescription + " " +
                            Properties.Resources.NDash + " " +
                            Properties.Resources.Wodlog;
                }));
        }

        /// <summary>
        /// Shows a dialog that lets the user decide which report to open.
        /// </summary>
        private bool ShowOpenDialog()
        {
            bool accepted = false;
            using (Forms.OpenFileDialog dialog = new Forms.OpenFileDialog())
            {
                dialog.CheckFileExists = true;
                dialog.CheckPathExists = true;
                dialog.Filter = Properties.Resources.WodlogFileDialogFilter;
                
                Forms.DialogResult result = dialog.ShowDialog();
                
                if (result == Forms.DialogResult.OK)
                {
                    accepted = true;
                    // Set before Open, which reads the path from Editor.CurrentFilename.
                    Editor.CurrentFilename = dialog.FileName;
                    WodlogArchive archive = Editor.Open();
                    // A null archive leaves the display as it is. The method still returns true
                    // because the dialog was accepted.
                    if (archive != null)
                    {
                        DisplayOpenedReport(archive);
                    }
                }
            }
            return accepted;
        }

        /// <summary>
        /// Shows a dialog that lets the user decide where to save the new
        /// report.
        /// </summary>
        /// <returns>DialogResult.OK means that the user actually wants to
        /// save the wodlog.</returns>
        private bool ShowSaveDialog()
        {
            bool accepted = false;
            using (Forms.SaveFileDialog dialog = new Forms.SaveFileDialog())
            {
                dialog.AddExtension = true;
                dialog.Filter = Properties.Resources.WodlogFileDialogFilter;
                
                Forms.DialogResult result = dialog.ShowDialog();
                
                if (result == Forms.DialogResult.OK)
                {
                    accepted = true;
                    // Set before PrepareForFile so that it finds a filename and does not open
                    // another dialog.
                    Editor.CurrentFilename = dialog.FileName;
                    Editor.Save(PrepareForFile());
                }
            }
            // True means the user accepted the dialog, whatever Save returned.
            return accepted;
        }
        #endregion

        #region From Window
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // An already saved report closes without a prompt.
            if (Editor.IsSaved == true)
            {
                return;
            }

            MessageBoxResult result;
            result = MessageBox.Show(Properties.Resources.DoYouWishToSaveOnClose,
                                     Properties.Resources.ReportHasNotBeenSaved,
                                     MessageBoxButton.YesNoCancel,
                                     MessageBoxImage.Question);

            // No closes without saving.
            switch (result)
            {
                case MessageBoxResult.Cancel:
                    e.Cancel = true;
                    break;
                case MessageBoxResult.Yes:
                    // The window closes only if Save returns true.
                    e.Cancel = !Editor.Save(PrepareForFile());
                    break;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            SetTitle(Properties.Resources.NewReport);
            SetStatusText(Properties.Resources.Ready);
        }
        #endregion

        #region Method: Commands related
        /// <summary>
        /// This method is responsible for adding a report from the
        /// clipboard to our Editor.
        /// </summary>
        public void Paste()
        {
            // Without clipboard text, Paste returns without changing the status text.
            if (!Clipboard.ContainsText())
            {
                return;
            }

            SetStatusText(Properties.Resources.AddingReport);
            // Only reading the clipboard can fail here. ParseAsync merely queues the parse, so
            // errors raised during parsing are not caught by this block.
            try
            {
                string text = Clipboard.GetText();
                ParseAsync(text);
            }
            catch (Exception)
            {
                SetStatusText(Properties.Resources.UnkownErrorWhilePasting);
            }
        }
        #endregion

        #region Commands: New
        private void CommandNew_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.Handled = true;
            e.CanExecute = true;
        }

        private void CommandNew_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;
            Editor.NewDocument();
        }
        #endregion

        #region Commands: Open
        private void CommandOpen_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        private void CommandOpen_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;
            ShowOpenDialog();
        }
        #endregion

        #region Commands: Save
        private void CommandSave_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.Handled = true;
            // The lock makes IsSaved and CurrentReport a consistent pair while another thread may
            // replace the report.
            lock (Editor.CurrentReportSyncLock)
            {
                e.CanExecute = (!Editor.IsSaved) && (Editor.CurrentReport != null);
            }
        }

        private void CommandSave_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;
            Editor.Save(PrepareForFile());
        }
        #endregion

        #region Commands: SaveAs
        private void CommandSaveAs_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.Handled = true;
            lock (Editor.CurrentReportSyncLock)
            {
                e.CanExecute = (Editor.CurrentReport != null);
            }
        }

        private void CommandSaveAs_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;
            ShowSaveDialog();
        }
        #endregion

        #region Commands: Paste (Report from Clipboard)
        private void CommandPaste_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.Handled = true;
            // WPF queries CanExecute repeatedly, and clipboard access can throw while another
            // process holds the clipboard.
            try
            {
                e.CanExecute = Clipboard.ContainsText();
            }
            catch (Exception)
            {
                e.CanExecute = false;
            }
        }

        private void CommandPaste_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;
            Paste();
        }
        #endregion

        #region Commands: Clone
        private void CommandClone_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.Handled = true;
            lock (Editor.CurrentReportSyncLock)
            {
                // Clone stays disabled without a report, so it never pipes an empty editor.
                e.CanExecute = (Editor.CurrentReport != null);
            }
        }

        private void CommandClone_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;
            Clone();
        }
        #endregion

        #region Commands: Paste Helper
        private void CommandPasteHelper_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.Handled = true;
            e.CanExecute = true;
        }

        private void CommandPasteHelper_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;
            PasteHelper pasteHelper = new PasteHelper(this);
            pasteHelper.Show();
        }
        #endregion

        #region Command: Exit
        private void CommandExit_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.Handled = true;
            e.CanExecute = true;
        }

        private void CommandExit_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;
            Close();
        }
        #endregion

        #region Command: Website
        private void CommandWebsite_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.Handled = true;
            e.CanExecute = true;
        }

        private void CommandWebsite_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            System.Diagnostics.Process.Start(Properties.Resources.WodlogWebsiteUrl);
        }
        #endregion

        #region Command: About
        private void CommandAbout_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.Handled = true;
            e.CanExecute = true;
        }

        private void CommandAbout_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;
            About aboutWindow = new About();
            aboutWindow.ShowDialog();
        }
        #endregion
    }
}
