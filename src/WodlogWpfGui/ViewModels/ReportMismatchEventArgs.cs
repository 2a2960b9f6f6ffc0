using System;

namespace WodlogWpfGui
{
    /// <summary>
    /// Raised by the editor when a pasted report does not belong to the
    /// current one. The handler decides whether parsing is aborted.
    /// </summary>
    public class ReportMismatchEventArgs : EventArgs
    {
        #region Construction
        public ReportMismatchEventArgs(string reason)
        {
            Reason = reason;
        }
        #endregion Construction

        #region Properties
        /// <summary>
        /// The identifier of the pasted report.
        /// </summary>
        public string Reason { get; private set; }

        /// <summary>
        /// True when the pasted report is not to be parsed.
        /// </summary>
        public bool AbortParsing { get; set; }
        #endregion Properties
    }
}
