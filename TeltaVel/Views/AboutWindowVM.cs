/*
 * Provides a view model with one bindable Version string. Setting a new value raises
 * PropertyChanged with the name supplied by CallerMemberName, while setting an equal value raises
 * nothing.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using TeltaVel.Annotations;

namespace TeltaVel.Views
{
    public class AboutWindowVM : INotifyPropertyChanged
    {
        private string _version;

        public string Version
        {
            get { return _version; }
            set
            {
                if (value == _version) return;
                _version = value;
                OnPropertyChanged();
            }
        }

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
