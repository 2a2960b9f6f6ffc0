/*
 * Flattens every record from every report yielded by DataProvider into one sequence, with no
 * filtering, grouping or ordering beyond the source order.
 */
using System.Collections.Generic;
using System.Linq;

using WodlogWpfGui.ViewModels;
using WodlogLibrary;

namespace WodlogWpfGui.Models
{
    /// <summary>
    /// This model returns all records of all reports.
    /// </summary>
    public class AllRecordsModel : QueryBaseModel<Record>
    {
        #region Methods
        public override IEnumerable<Record> Query()
        {
            // The query is deferred, so DataProvider is read only when the caller enumerates the
            // result.
            IEnumerable<Record> all = from report in DataProvider
                                      from record in report.Records
                                      select record;
            return all;
        }
        #endregion

        #region Constructors
        #endregion
    }
}
