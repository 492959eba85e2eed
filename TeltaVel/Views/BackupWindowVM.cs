/*
 * Holds bindable state for a backup window: the chosen file path, a progress percentage and the
 * date of the last backup. Each setter ignores equal values and otherwise raises PropertyChanged
 * with its own name. Setting LastBackup also drives ShowBackupDate.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using TeltaVel.Annotations;

namespace TeltaVel.Views
{
    public class BackupWindowVM : INotifyPropertyChanged
    {
        private string _filePath;
        private int _progressPercentage;
        private DateTime _lastBackup;
        private Visibility _showBackupDate;

        public Visibility ShowBackupDate
        {
            get => _showBackupDate;
            set
            {
                if (value == _showBackupDate) return;
                _showBackupDate = value;
                OnPropertyChanged();
            }
        }

        public string FilePath
        {
            get => _filePath;
            set
            {
                if (value == _filePath) return;
                _filePath = value;
                OnPropertyChanged();
            }
        }

        public int ProgressPercentage
        {
            get => _progressPercentage;
            set
            {
                if (value == _progressPercentage) return;
                _progressPercentage = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// When the date changes, ShowBackupDate's notification is raised before LastBackup's.
        /// </summary>
        public DateTime LastBackup
        {
            get => _lastBackup;
            set
            {
                if (value == _lastBackup) return;
                // default(DateTime) stands for no backup yet and hides the date, while any other
                // value shows it.
                ShowBackupDate = value == default(DateTime) ? Visibility.Hidden : Visibility.Visible;
                _lastBackup = value;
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
