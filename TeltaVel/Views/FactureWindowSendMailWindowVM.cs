/*
 * Holds the recipient, subject, message and busy flag for binding, each raising PropertyChanged
 * only when its value really changes.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using TeltaVel.Annotations;

namespace TeltaVel.Views
{
    /// <summary>
    /// View model of the e-mail window: recipient, subject and message, and isBusy while the mail
    /// is being sent.
    /// </summary>
    public class FactureWindowSendMailWindowVM : INotifyPropertyChanged
    {
        private string _sendTo;
        private string _subject;
        private string _message;
        private bool _isBusy;

        public string SendTo
        {
            get => _sendTo;
            set
            {
                // Strings compare by value, so retyping the same text does not notify; null and an
                // empty string count as different values.
                if (value == _sendTo) return;
                _sendTo = value;
                OnPropertyChanged();
            }
        }

        public string Subject
        {
            get => _subject;
            set
            {
                if (value == _subject) return;
                _subject = value;
                OnPropertyChanged();
            }
        }

        public string Message
        {
            get => _message;
            set
            {
                if (value == _message) return;
                _message = value;
                OnPropertyChanged();
            }
        }

        public bool isBusy
        {
            get => _isBusy;
            set
            {
                // Setting the flag to the value it already has raises nothing, so listeners see
                // one event when it turns on and one when it turns off.
                if (value == _isBusy) return;
                _isBusy = value;
                OnPropertyChanged();
            }
        }

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
