/*
 * Holds the font names and the chosen font for binding; each setter raises PropertyChanged only
 * when the value really changes, so bound controls refresh once per real edit.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using TeltaVel.Annotations;

namespace TeltaVel.Views
{
    /// <summary>
    /// The template's font: FontsList holds the font names found under Templates/Fonts and
    /// SelectedFont the one chosen.
    /// </summary>
    public class EditTemplatePropertiesVM : INotifyPropertyChanged
    {
        private List<string> _fontsList;
        private string _selectedFont;

        public List<string> FontsList
        {
            get => _fontsList;
            set
            {
                // Equals on two lists compares references, so a new list holding the same names
                // still notifies, while assigning the same instance again does not.
                if (Equals(value, _fontsList)) return;
                _fontsList = value;
                OnPropertyChanged();
            }
        }

        public string SelectedFont
        {
            get => _selectedFont;
            set
            {
                if (value == _selectedFont) return;
                _selectedFont = value;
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
