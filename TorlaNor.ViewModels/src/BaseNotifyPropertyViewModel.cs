/*
 * Base for view models that raise INotifyPropertyChanged. Derived setters call SetProperty, which
 * stores a changed value, runs an optional callback and then raises PropertyChanged with the
 * caller's member name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace TorlaNor.ViewModels
{
    public class BaseNotifyPropertyViewModel : INotifyPropertyChanged
    {
        protected bool SetProperty<T>(ref T backingStore, T value,
            [CallerMemberName] string propertyName = "",
            Action onChanged = null)
        {
            // When EqualityComparer<T>.Default finds the values equal, the method returns false
            // and raises no event, so assigning the same value again is silent.
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
