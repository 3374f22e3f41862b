/*
 * Holds one process-wide instance, created on first access to Instance, that TranslationData
 * listens to through LanguageChangedEventManager.
 */
using System;

namespace Rozhlas.Objects
{
    public class TranslationManager
    {
        public event EventHandler LanguageChanged;

        public static TranslationManager Instance
        {
            get
            {
                if (_translationManager == null)
                {
                    _translationManager = new TranslationManager();
                }
                return _translationManager;
            }
        }

        /// <summary>
        /// Call this after changing GResource.Culture, because listeners re-read their text from
        /// that culture when notified.
        /// </summary>
        public void OnLanguageChanged()
        {
            if (LanguageChanged != null)
            {
                LanguageChanged(this, EventArgs.Empty);
            }
        }

        private static TranslationManager _translationManager;
    }
}
