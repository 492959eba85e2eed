/*
 * Loads the template list once, in the constructor, by reading the XML text and handing it to
 * FactoryTemplateLoader.Fetch. The collection object never changes after that, and
 * SelectedTemplate raises PropertyChanged only when the new value is not Equal to the current one.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using TeltaVel.Annotations;
using TeltaVel.Lib.TemplateMaker;
using TeltaVel.Server.TemplateMaker;

namespace TeltaVel.Views
{
    /// <summary>
    /// The factory templates listed in Templates/Templates.xml beside the program, and the one
    /// selected (the first to begin with).
    /// </summary>
    public class TemplateSelectorUserControlVM : INotifyPropertyChanged
    {
        private FactoryTemplate _selectedTemplate;

        public TemplateSelectorUserControlVM()
        {
            // File.ReadAllText throws if the file is missing or unreadable, so the view model
            // cannot be constructed without it.
            var xml = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Templates", "Templates.xml"));
            Templates = new ObservableCollection<FactoryTemplate>(FactoryTemplateLoader.Fetch(xml));
            // With an empty list, SelectedTemplate stays null.
            if (Templates.Count > 0)
                SelectedTemplate = Templates[0];
        }

        public ObservableCollection<FactoryTemplate> Templates { get; }

        public FactoryTemplate SelectedTemplate
        {
            get => _selectedTemplate;
            set
            {
                // Equals(object, object) accepts null on either side and uses FactoryTemplate's
                // own Equals if it overrides one.
                if (Equals(value, _selectedTemplate)) return;
                _selectedTemplate = value;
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
