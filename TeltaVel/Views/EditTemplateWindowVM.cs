using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using TeltaVel.Annotations;

namespace TeltaVel.Views
{
    /// <summary>
    /// The element selected on the template canvas and its position. Selecting an element reads
    /// its left and top into X and Y; setting X or Y moves it on the canvas.
    /// </summary>
    public class EditTemplateWindowVM : INotifyPropertyChanged
    {
        private FrameworkElement _selectedElement;
        private double _x;
        private double _y;

        public FrameworkElement SelectedElement
        {
            get => _selectedElement;
            set
            {
                if (Equals(value, _selectedElement)) return;
                _selectedElement = value;
                if (value != null)
                {
                    _x = Canvas.GetLeft(value);
                    _y = Canvas.GetTop(value);
                    OnPropertyChanged(nameof(X));
                    OnPropertyChanged(nameof(Y));
                }
                OnPropertyChanged();
            }
        }

        public double X
        {
            get => _x;
            set
            {
                if (value.Equals(_x)) return;
                _x = value;
                updateSelectedElementPos();
                OnPropertyChanged();
            }
        }

        public double Y
        {
            get => _y;
            set
            {
                if (value.Equals(_y)) return;
                _y = value;
                updateSelectedElementPos();
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Puts the selected element at X, Y on the canvas.
        /// </summary>
        public void updateSelectedElementPos()
        {
            if (SelectedElement == null) return;
            Canvas.SetLeft(SelectedElement, X);
            Canvas.SetTop(SelectedElement, Y);
        }

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
