/*
 * Base for view models that raise INotifyPropertyChanged. Derived properties keep their values in
 * one dictionary keyed by the caller's member name, writing through SetTempValue and reading
 * through GetTempValue, so a getter and setter pair needs no backing field.
 */
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Collections.Generic;

namespace DalraRel
{
    public class RENVEVIABaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        private Dictionary<string, object> _properties = new Dictionary<string, object>();

        /// <summary>
        /// The 'real', unmodified value of the property. 
        /// </summary>
        protected void SetTempValue<T>(T value, [CallerMemberName] string propertyName = null)
        {
            // The first set of a name seeds default(T), so a first value equal to default(T)
            // raises no event; a first set of 0 on an int property is silent.
            if (!_properties.ContainsKey(propertyName))
            {
                _properties.Add(propertyName, default(T));
            }

            T currentValue = GetTempValue<T>(propertyName);
            if (!EqualityComparer<T>.Default.Equals(currentValue, value))
            {
                _properties[propertyName] = value;
                OnPropertyChanged(propertyName);
            }
        }

        /// <summary>
        /// Returns the real value of the Property
        /// </summary>
        protected T GetTempValue<T>([CallerMemberName] string propertyName = null)
        {
            if (!_properties.ContainsKey(propertyName)) return default(T);
            // A name must always be used with the same T, because the stored object is cast back
            // and a different type throws InvalidCastException.
            return (T)_properties[propertyName];
        }
    }
}
