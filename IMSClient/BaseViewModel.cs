/*
 * Base for view models that raises PropertyChanged only on a real change. A property can keep its
 * value in a field the caller owns, through SetProperty, or in a per-name dictionary, through
 * SetTempValue and GetTempValue. Both paths compare with the default equality comparer first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using IMSClient.Services;
using IMSClient.Models;

namespace IMSClient
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        bool isBusy;

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        #region Temporary values - used to optimize memory

        /// <summary>
        /// Keyed by the caller's member name. Each name must always be written and read with the
        /// same T, because GetTempValue casts the stored object back to T.
        /// </summary>
        Dictionary<string, object> _properties = new Dictionary<string, object>();
        /// <summary>
        /// A new name first gets default(T), so setting the default on a fresh name stores it
        /// silently: SetTempValue(0) for an int adds 0, finds it equal and raises no event.
        /// </summary>
        protected void SetTempValue<T>(T value, [CallerMemberName] string propertyName = null)
        {
            if (!_properties.ContainsKey(propertyName))
                _properties.Add(propertyName, default(T));

            T local = GetTempValue<T>(propertyName);
            if (!EqualityComparer<T>.Default.Equals(local, value))
            {
                _properties[propertyName] = value;
                OnPropertyChanged(propertyName);
            }
        }

        protected T GetTempValue<T>([CallerMemberName] string propertyName = null)
        {
            if (!_properties.ContainsKey(propertyName))
                return default(T);

            return (T)_properties[propertyName];
        }
        #endregion


        /// <summary>
        /// Resolved through DependencyService on every read rather than cached here.
        /// </summary>
        public IDataStore<Item> DataStore => DependencyService.Get<IDataStore<Item>>();

        public bool IsBusy
        {
            get { return isBusy; }
            set { SetProperty(ref isBusy, value); }
        }

        string title = string.Empty;
        public string Title
        {
            get { return title; }
            set { SetProperty(ref title, value); }
        }

        /// <summary>
        /// Returns false and skips both onChanged and the event when equal. Otherwise it stores
        /// first, then runs onChanged, then notifies, so handlers see the new value.
        /// </summary>
        protected bool SetProperty<T>(ref T backingStore, T value,
            [CallerMemberName] string propertyName = "",
            Action onChanged = null)
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }
    }
}
