/*
 * Serves as the binding source for one resource key. Value reads the key's text for the current
 * GResource culture. The constructor registers a weak listener with TranslationManager; on
 * LanguageChanged it raises PropertyChanged for Value, and bindings then re-read the text. The
 * finalizer unregisters the listener.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace Rozhlas.Objects
{
    public class TranslationData : IWeakEventListener, INotifyPropertyChanged
    {
        public TranslationData(string key)
        {
            _key = key;

            LanguageChangedEventManager.AddListener(TranslationManager.Instance, this);
        }

        ~TranslationData()
        {
            LanguageChangedEventManager.RemoveListener(TranslationManager.Instance, this);
        }

        public object Value
        {
            get
            {
                // ResourceManager.GetString returns null when the key has no entry.
                return Resource.GResource.ResourceManager.GetString(_key, Resource.GResource.Culture);
            }
        }

        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // Only events from LanguageChangedEventManager are handled; returning false reports
            // any other manager's event as not handled.
            if (managerType == typeof(LanguageChangedEventManager))
            {
                OnLanguageChanged(sender, e);
                return true;
            }
            return false;
        }

        private void OnLanguageChanged(object sender, EventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("Value"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private string _key;
    }
}
