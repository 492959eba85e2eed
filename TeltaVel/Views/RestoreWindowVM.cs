/*
 * Each setter stores the new value and raises PropertyChanged with its own property's name, but
 * returns early when the value equals the current one, so bindings only hear of real changes.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using TeltaVel.Annotations;

namespace TeltaVel.Views
{
    /// <summary>
    /// The backup zip to put back and the restore window's status line.
    /// </summary>
    public class RestoreWindowVM : INotifyPropertyChanged
    {
        private string _filePath;
        private string _status;

        public string FilePath
        {
            get => _filePath;
            set
            {
                // Strings compare by value here, so assigning the same path text again raises no
                // event.
                if (value == _filePath) return;
                _filePath = value;
                OnPropertyChanged();
            }
        }

        public string Status
        {
            get => _status;
            set
            {
                if (value == _status) return;
                _status = value;
                OnPropertyChanged();
            }
        }

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // CallerMemberName fills in the name of the calling property, which is why the setters
            // pass no argument; with no subscribers the null-conditional skips the call.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
