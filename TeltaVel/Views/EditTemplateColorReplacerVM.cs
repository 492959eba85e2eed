using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using TeltaVel.Annotations;

namespace TeltaVel.Views
{
    /// <summary>
    /// The template's colours, each with the colour it is to become.
    /// </summary>
    public class EditTemplateColorReplacerVM
    {
        public ObservableCollection<ColorReplacerModel> Colors { get; } = new ObservableCollection<ColorReplacerModel>();
    }

    /// <summary>
    /// One colour as "r,g,b": ColorFrom is the colour found in the template, ColorTo the one typed
    /// in to replace it.
    /// </summary>
    public class ColorReplacerModel : INotifyPropertyChanged
    {
        private string _colorTo;

        public ColorReplacerModel(string colorFrom, string colorTo)
        {
            ColorFrom = colorFrom;
            _colorTo = colorTo;
        }

        public string ColorFrom { get; }

        public string ColorTo
        {
            get => _colorTo;
            set
            {
                if (value == _colorTo) return;
                _colorTo = value;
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
