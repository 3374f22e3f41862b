using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Rozhlas.Objects
{
    /// <summary>
    /// Base of the bindable items: Set stores a new value, marks the item changed and tells the
    /// bound lists which property changed.
    /// </summary>
    [Serializable]
    public class NotifyChanged : INotifyPropertyChanged
    {
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        [XmlIgnore]
        public bool IsChanged { get; set; }

        protected void Set<T>(string name, ref T field, T value)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return;
            field = value;
            IsChanged = true;
            OnPropertyChanged(name);
        }

        /// <summary>
        /// A null or empty name tells the bindings that every property changed.
        /// </summary>
        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
