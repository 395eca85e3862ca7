using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Shared.ViewModel
{
    /// <summary>
    /// Base of the view models: raises PropertyChanged under the caller's property name.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged([CallerMemberName] String name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Sets the field and notifies only when the value changes.
        /// </summary>
        protected void SetValue<T>(ref T field, T value, [CallerMemberName] String name = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return;
            }

            SetValueForceNotify(ref field, value, name);
        }

        /// <summary>
        /// Sets the field and notifies even when the value is the same.
        /// </summary>
        protected void SetValueForceNotify<T>(ref T field, T value, [CallerMemberName] String name = null)
        {
            field = value;
            NotifyPropertyChanged(name);
        }
    }
}
