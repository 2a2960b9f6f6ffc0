/*
 * Ties a model to the shared report pool: any change to the pool triggers Refresh, and queued work
 * runs through the model's dispatcher while it holds the pool's lock. Pending tracks the queued
 * operations; State is Fetching while any of them is outstanding and becomes Valid once the last
 * one completes.
 */
using System;
using System.Collections.Generic;
using WodlogLibrary;
using System.Collections.Specialized;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Threading;

namespace WodlogWpfGui.Models
{
    public abstract class ReportPoolBaseModel : BaseModel
    {
        #region Construction
        public ReportPoolBaseModel()
        {
            Pending = new List<DispatcherOperation>();
            DataProvider = ReportPool.Instance;
            DataProvider.CollectionChanged += DataProvider_CollectionChanged;
            // Starts models at Background rather than Normal, which maps to ContextIdle dispatch
            // priority.
            Priority = ModelPriority.Background;
        }
        #endregion Construction
        #region Methods
        public virtual void Refresh()
        {
            if (Priority == ModelPriority.Deactiviated)
            {
                State = ModelState.Invalid;
                return;
            }

            // Queued queries are stale once a new refresh starts, so they are aborted before the
            // subclass queues another.
            if (State != ModelState.Valid)
            {
                CancelPendingOperations();
            }
        }
        #endregion Methods
        #region Properties
        protected ReportPool DataProvider { get; set; }

        protected List<DispatcherOperation> Pending { get; set; }
        #endregion Properties
        #region Methods
        protected void CancelPendingOperations()
        {
            Pending.ForEach(delegate(DispatcherOperation op)
                                    {
                                        op.Abort();
                                    });
            Pending.Clear();
        }

        protected void RegisterOperation(Action func)
        {
            if (func == null)
            {
                throw new ArgumentNullException("func");
            }

            Action funcCopy = func;
            func = delegate 
            {
                // TryEnter on the shared pool instance, rather than a blocking lock, keeps the
                // dispatcher thread free; if the lock is busy, the work waits 10 ms and queues
                // itself again. That new operation is added to Pending before this one completes,
                // so the count stays above zero and State remains Fetching.
                if (Monitor.TryEnter(DataProvider))
                {
                    try { funcCopy(); }
                    finally { Monitor.Exit(DataProvider); }
                }
                else
                {
                    Thread.Sleep(10);
                    RegisterOperation(funcCopy);
                }
            };
            State = ModelState.Fetching;

            DispatcherPriority dispatcherPrio = GetDispatcherPriority(Priority);
            DispatcherOperation operation = CurrentDispatcher.BeginInvoke(dispatcherPrio, func);
            operation.Completed += delegate(Object e, EventArgs h)
            {
                Pending.Remove(operation);

                if (Pending.Count == 0)
                {
                    State = ModelState.Valid;
                }
            };
            Pending.Add(operation);
        }

        private void DataProvider_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Invoke runs Refresh synchronously on the model's dispatcher, so Pending is only
            // touched from that thread even when the pool changes elsewhere.
            CurrentDispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate 
            {
                Refresh();
            }));
        }

        private static DispatcherPriority GetDispatcherPriority(ModelPriority priority)
        {
            switch(priority)
            {
                case ModelPriority.Deactiviated: return DispatcherPriority.Inactive;
                case ModelPriority.Background: return DispatcherPriority.ContextIdle;
                case ModelPriority.Normal: return DispatcherPriority.Background;
            }
            // Values without a case, After included, map to Invalid.
            return DispatcherPriority.Invalid;
        }
        #endregion Methods
    }
}
