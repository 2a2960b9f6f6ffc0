/*
 * Turns a subclass's Query into a bindable Values list: Refresh queues RefreshCallback through the
 * dispatcher, and the finished result is stored and announced.
 */
using System.Collections.Generic;
using System.Linq;
using WodlogLibrary;
using System.Windows.Controls;
using System.Windows.Threading;

namespace WodlogWpfGui.Models
{
    #region Interfaces

    public interface IQueryBaseModel
    {
        IEnumerable<Hero> SelectedHeroes { get; set; }
        BaseModel.ModelPriority Priority { get; set; }
        void Refresh();
    }

    #endregion Interfaces
    public abstract class QueryBaseModel<T> : ReportPoolBaseModel, IQueryBaseModel
    {
        #region Methods
        public override void Refresh()
        {
            // The base call may abort queries that are still pending; registration follows
            // whatever it decided, including for a deactivated model.
            base.Refresh();
            RegisterOperation(RefreshCallback);
        }

        private void RefreshCallback()
        {
            // ToList runs the whole query inside the pool lock taken by RegisterOperation, so
            // bound views get a finished list rather than a lazy query over a changing collection.
            Values = Query().ToList();
        }
        #endregion Methods
        #region Properties
        public IEnumerable<Hero> SelectedHeroes { get; set; }

        public IEnumerable<T> Values
        {
            get
            {
                return _values;
            }
            private set
            {
                _values = value;
                NotifyPropertyChanged("Values");
            }
        }
        #endregion Properties
        #region Fields
        private IEnumerable<T> _values;
        #endregion Fields
        #region Construction
        protected QueryBaseModel()
        {
        }
        #endregion Construction
        #region Methods
        public abstract IEnumerable<T> Query();
        #endregion Methods
    }
}
