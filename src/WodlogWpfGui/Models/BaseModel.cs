/*
 * Base for observable models: property changes go out through PropertyChanged, and each model
 * records the Dispatcher of the thread that built it so subclasses can queue work back onto that
 * thread. Priority and State are the two shared properties, and their setters raise a notification
 * only when the value really changes.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Threading;

namespace WodlogWpfGui.Models
{
    public abstract class BaseModel : INotifyPropertyChanged
    {
        #region Enums
        /// <summary>
        /// Invalid is the first member, so it is the value a new model's State starts with.
        /// </summary>
        public enum ModelState
        {
            Invalid,
            Fetching,
            Valid
        }

        public enum ModelPriority
        {
            Deactiviated,
            Background,
            Normal,
            After
        }
        #endregion Enums
        #region Events
        /// <summary>
        /// Backing delegate for the explicit event accessors; NotifyPropertyChanged invokes it
        /// directly, because an event with custom accessors can't be raised by its own name.
        /// </summary>
        private PropertyChangedEventHandler _propertyChangedEvent;
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                _propertyChangedEvent += value;
            }
            remove
            {
                _propertyChangedEvent -= value;
            }
        }
        #endregion Events
        #region Properties
        public ModelPriority Priority
        {
            get
            {
                return _priority;
            }
            set
            {
                if (value == _priority)
                {
                    return;
                }
                _priority = value;
                NotifyPropertyChanged("Priority");
            }
        }

        public ModelState State
        {
            get
            {
                return _state;
            }
            set
            {
                if (value == _state)
                {
                    return;
                }
                _state = value;
                NotifyPropertyChanged("State");
            }
        }
        #endregion Properties
        #region Fields
        private ModelPriority _priority = ModelPriority.Normal;
        private ModelState _state;
        #endregion Fields
        #region Construction

        public BaseModel()
        {
            // Captures the dispatcher of the constructing thread, so a model built on the UI
            // thread later queues its work there.
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
        }
        #endregion Construction

        [Conditional("DEBUG")]
        protected void VerifyCalledOnUIThread()
        {
        }

        protected Dispatcher CurrentDispatcher { get; private set; }

        protected void NotifyPropertyChanged(String propertyName)
        {
            // With no subscriber the field is null and the notification is dropped.
            if (_propertyChangedEvent != null)
            {
                _propertyChangedEvent(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
