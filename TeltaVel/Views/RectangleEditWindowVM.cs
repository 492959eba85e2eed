/*
 * Exposes each colour both as a Color and as the template's text form. The strings have no storage
 * of their own: they are computed from the Color fields through Templater, so the two forms cannot
 * disagree.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using TeltaVel.Annotations;
using TeltaVel.Classes;

namespace TeltaVel.Views
{
    /// <summary>
    /// A rectangle's fill and border colours; each string form is the colour as the template
    /// stores it ("r,g,b").
    /// </summary>
    public class RectangleEditWindowVM : INotifyPropertyChanged
    {
        private Color _fillColor;
        private Color _borderColor;

        public Color FillColor
        {
            get => _fillColor;
            set
            {
                if (value == _fillColor) return;
                _fillColor = value;
                OnPropertyChanged();
                // The string form has no field, so its change is announced here together with
                // FillColor; otherwise a control bound to FillColorString would keep showing the
                // old text.
                OnPropertyChanged(nameof(FillColorString));
            }
        }

        public Color BorderColor
        {
            get => _borderColor;
            set
            {
                if (value == _borderColor) return;
                _borderColor = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(BorderColorString));
            }
        }

        public string FillColorString
        {
            get => Templater.colorToString(FillColor);
            // Setting the text parses it and passes the result to FillColor, which raises both
            // notifications; text that parses to the current colour raises none.
            set => FillColor = Templater.StringToColor(value);
        }

        public string BorderColorString
        {
            get => Templater.colorToString(BorderColor);
            set => BorderColor = Templater.StringToColor(value);
        }

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
