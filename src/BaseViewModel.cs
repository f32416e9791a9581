/*
 * Raises PropertyChanged only when a value actually changes, and raises IsBusyChanged alongside it
 * for IsBusy. Busy sets IsBusy to true when it is created and back to false when it is disposed,
 * so a using block marks the view model busy for its duration.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace FENTARO.StudentApp
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler IsBusyChanged;

        bool isBusy;
        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                if (SetPropertyChanged(ref isBusy, value))
                    IsBusyChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Compares with the type's default equality. An equal value returns false and raises
        /// nothing, so setting IsBusy to true twice raises IsBusyChanged once.
        /// </summary>
        protected bool SetPropertyChanged<T>(ref T field, T value, [CallerMemberName] string propertyName = "")
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return false;
            field = value;
            SetPropertyChanged(propertyName);
            return true;
        }

        protected void SetPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public virtual void NotifyPropertiesChanged([CallerMemberName] string caller = "")
        {
        }
    }

    /// <summary>
    /// Marks a view model busy for the life of a using block.
    /// </summary>
    public class Busy : IDisposable
    {
        readonly BaseViewModel viewModel;

        public Busy(BaseViewModel viewModel)
        {
            this.viewModel = viewModel;
            viewModel.IsBusy = true;
        }

        /// <summary>
        /// Clears IsBusy without counting. With two nested Busy blocks on one view model, the inner
        /// block's Dispose already sets it to false.
        /// </summary>
        public void Dispose()
        {
            viewModel.IsBusy = false;
        }
    }
}
