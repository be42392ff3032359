/*
 * Base for bindable objects: setters call SetProperty, which stores a new value and raises
 * PropertyChanged with the calling property's name. The generic subclass wraps a single Value in
 * the same way.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace PriviRex.Basics
{
    /// <summary>
    /// Raises PropertyChanged when SetProperty changes a field.
    /// </summary>
    public class ObservableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            // Uses T's default equality, so an equal value, such as an equal string, returns false
            // and raises no event.
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }

            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Null-conditional, so raising the event with no subscribers does nothing.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// One bindable value.
    /// </summary>
    public class ObservableObject<T> : ObservableObject
    {
        private T _value;

        public ObservableObject()
        {
        }

        public ObservableObject(T value)
        {
            _value = value;
        }

        public T Value
        {
            get { return _value; }
            set { SetProperty(ref _value, value); }
        }
    }
}
