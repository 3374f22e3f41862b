/*
 * Relays TranslationManager.LanguageChanged to listeners through WPF's weak event pattern, so a
 * subscriber such as TranslationData can be garbage collected even though the manager stays alive.
 * AddListener and RemoveListener go through the shared instance from CurrentManager.
 * WeakEventManager calls StartListening when a source gets its first listener and StopListening
 * when it has none left. OnLanguageChanged hands each raise to DeliverEvent, which reaches only
 * listeners that are still alive.
 */
using System;
using System.Windows;

namespace Rozhlas.Objects
{
    public class LanguageChangedEventManager : WeakEventManager
    {
        public static void AddListener(TranslationManager source, IWeakEventListener listener)
        {
            CurrentManager.ProtectedAddListener(source, listener);
        }

        public static void RemoveListener(TranslationManager source, IWeakEventListener listener)
        {
            CurrentManager.ProtectedRemoveListener(source, listener);
        }

        protected override void StartListening(object source)
        {
            ((TranslationManager)source).LanguageChanged += new EventHandler(OnLanguageChanged);
        }

        protected override void StopListening(object source)
        {
            ((TranslationManager)source).LanguageChanged -= new EventHandler(OnLanguageChanged);
        }

        private void OnLanguageChanged(object sender, EventArgs e)
        {
            DeliverEvent(sender, e);
        }

        /// <summary>
        /// Created on first use and registered with SetCurrentManager, so later calls on the same
        /// thread reuse one manager instead of subscribing again.
        /// </summary>
        private static LanguageChangedEventManager CurrentManager
        {
            get
            {
                Type managerType = typeof(LanguageChangedEventManager);
                var manager = (LanguageChangedEventManager)GetCurrentManager(managerType);
                if (manager == null)
                {
                    manager = new LanguageChangedEventManager();
                    SetCurrentManager(managerType, manager);
                }
                return manager;
            }
        }
    }
}
