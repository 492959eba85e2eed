// Stand-in for the WPFLocalizeExtension package (not served here): LocalizeDictionary.Instance.Culture,
// which also becomes the UI culture the program's own lookups (MyUtils.GetText) use, and the Loc markup
// extension ({lex:Loc Key}) that shows TeltaVel.Properties.Strings texts and follows Culture changes.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Threading;
using System.Windows.Data;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://wpflocalizeextension.codeplex.com", "WPFLocalizeExtension.Engine")]
[assembly: XmlnsDefinition("http://wpflocalizeextension.codeplex.com", "WPFLocalizeExtension.Extensions")]

namespace WPFLocalizeExtension.Engine
{
    public class LocalizeDictionary : INotifyPropertyChanged
    {
        public static LocalizeDictionary Instance { get; } = new LocalizeDictionary();

        private ResourceManager _strings;
        private CultureInfo _culture = CultureInfo.CurrentUICulture;

        public event PropertyChangedEventHandler PropertyChanged;

        public CultureInfo Culture
        {
            get { return _culture; }
            set
            {
                _culture = value;
                CultureInfo.DefaultThreadCurrentUICulture = value;
                Thread.CurrentThread.CurrentUICulture = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Culture)));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Item[]"));
            }
        }

        /// <summary>The text of a key from TeltaVel.Properties.Strings in the current Culture.</summary>
        public string this[string key]
        {
            get
            {
                if (_strings == null)
                {
                    var assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => !a.IsDynamic &&
                        a.GetManifestResourceNames().Contains("TeltaVel.Properties.Strings.resources"));
                    if (assembly == null)
                        return key;
                    _strings = new ResourceManager("TeltaVel.Properties.Strings", assembly);
                }
                return _strings.GetString(key, _culture) ?? key;
            }
        }
    }
}

namespace WPFLocalizeExtension.Extensions
{
    using WPFLocalizeExtension.Engine;

    /// <summary>{Loc Key}: a one-way binding to LocalizeDictionary.Instance[Key].</summary>
    public class LocExtension : MarkupExtension
    {
        public LocExtension()
        {
        }

        public LocExtension(string key)
        {
            Key = key;
        }

        public string Key { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return new Binding("[" + Key + "]") { Source = LocalizeDictionary.Instance, Mode = BindingMode.OneWay }
                .ProvideValue(serviceProvider);
        }
    }
}
