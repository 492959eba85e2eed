using System.ComponentModel;
using System.Runtime.CompilerServices;
using TeltaVel.Annotations;

namespace TeltaVel.Views
{
    /// <summary>
    /// Progress of the database migration shown by DatabaseUpdateWindow. It is set from a worker
    /// thread; WPF carries scalar property changes over to the UI thread by itself.
    /// </summary>
    public class DatabaseUpdateVM : INotifyPropertyChanged
    {
        private string _status;
        private int _currentStep;
        private int _totalSteps;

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

        public int CurrentStep
        {
            get => _currentStep;
            set
            {
                if (value == _currentStep) return;
                _currentStep = value;
                OnPropertyChanged();
            }
        }

        public int TotalSteps
        {
            get => _totalSteps;
            set
            {
                if (value == _totalSteps) return;
                _totalSteps = value;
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
