/*
 * Single process-wide observable list of loaded reports; the private constructor leaves Instance
 * as its only object.
 */
using System.Collections.ObjectModel;
using WodlogLibrary;
using System.Windows.Threading;

namespace WodlogWpfGui
{
    public sealed class ReportPool : ObservableCollection<Report>
    {
        private ReportPool() { }

        public static readonly ReportPool Instance = new ReportPool();
    }
}
