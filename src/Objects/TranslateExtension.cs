using System;
using System.Windows.Data;
using System.Windows.Markup;

namespace Rozhlas.Objects
{
    /// <summary>
    /// Replaces a XAML attribute with a binding to Value on a new TranslationData for the key, so
    /// the shown text follows language changes.
    /// </summary>
    public class TranslateExtension : MarkupExtension
    {
        public TranslateExtension(string key)
        {
            _key = key;
        }

        /// <summary>
        /// ConstructorArgument lets XAML writers emit the key as the positional argument.
        /// </summary>
        [ConstructorArgument("key")]
        public string Key
        {
            get { return _key; }
            set { _key = value; }
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return new Binding("Value")
            {
                Source = new TranslationData(_key)
            }.ProvideValue(serviceProvider);
        }

        private string _key;
    }
}
