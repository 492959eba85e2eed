/*
 * Edits the list of invoice templates shown by the TemplateSelectorUserControl. A template can be
 * edited, duplicated, moved up or down, or removed, and the whole list can be saved to an XML
 * file. After an edit, the template's JSON is replaced and its preview image is rebuilt: the JSON
 * is translated, filled with fixed company details, rendered to PDF and converted to PNG. Every
 * handler works on the view model's SelectedTemplate and its Templates collection.
 */
using TeltaVel.Lib.TemplateMaker;
using TeltaVel.Server.TemplateMaker;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace TeltaVel
{
    /// <summary>
    /// Logique d'interaction pour MasterTemplateEditorWindow.xaml
    /// </summary>
    public partial class MasterTemplateEditorWindow : Window
    {
        public MasterTemplateEditorWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each step feeds the next: translation, company info, PDF, then PNG bytes.
        /// defaultLogo.png is read from the application folder, so a missing file throws here.
        /// </summary>
        private byte[] updateThumbnail(String json)
        {
            json = TeltaVel.Classes.Templater.Translate(json);

            var info = new MyCompanyInfoModel();
            info.Image = System.IO.File.ReadAllBytes(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "defaultLogo.png"));
            info.Address = "Rue Royale,123";
            info.Email = "info@example.com";
            info.TVA = "12343234242";
            info.Website = "www.example.com";

            var t = FactoryTemplate.ApplyCompanyInfo(json, info);
            var maker = new TemplateMaker();
            var factureStream = maker.generatePDF(t);
            var image = maker.generatePNG(factureStream);
            return image.ToArray();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var w = new TeltaVel.EditTemplateWindow();
            // The editor is loaded with the selected template's JSON, and changes are copied back
            // only when the dialog returns true.
            w.templater.load(this.TemplateSelectorUserControl.ViewModel.SelectedTemplate.JSON);

            var result = w.ShowDialog();

            if (result == true)
            {
                string newjson = w.templater.save(true);

                this.TemplateSelectorUserControl.ViewModel.SelectedTemplate.JSON = newjson;

                this.TemplateSelectorUserControl.ViewModel.SelectedTemplate.PreviewImage = updateThumbnail(newjson);

                //refresh list

                var selectedTemplate = this.TemplateSelectorUserControl.ViewModel.SelectedTemplate;
                // Removing and reinserting the template at the same index makes the collection
                // report a change, so a bound list redraws the new preview. The selection is then
                // set again to the same object.
                var selectedIndex = this.TemplateSelectorUserControl.ViewModel.Templates.IndexOf(selectedTemplate);
                this.TemplateSelectorUserControl.ViewModel.Templates.Remove(selectedTemplate);
                this.TemplateSelectorUserControl.ViewModel.Templates.Insert(selectedIndex, selectedTemplate);
                this.TemplateSelectorUserControl.ViewModel.SelectedTemplate = selectedTemplate;
            }
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            var serialized = FactoryTemplateLoader.Save(this.TemplateSelectorUserControl.ViewModel.Templates.ToList());
            // Overwrites the file at a path relative to the current working directory with the
            // whole list in its current order.
            System.IO.File.WriteAllText(@"Templates/Templates.xml",serialized, Encoding.UTF8);
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            var templateCopy = new FactoryTemplate();
            // String.Clone returns the same instance, which is harmless because strings are
            // immutable. The byte array Clone gives the copy its own preview buffer.
            templateCopy.JSON = this.TemplateSelectorUserControl.ViewModel.SelectedTemplate.JSON.Clone() as string;
            templateCopy.PreviewImage = this.TemplateSelectorUserControl.ViewModel.SelectedTemplate.PreviewImage.Clone() as byte[];

            System.IO.File.WriteAllBytes("test2.png", templateCopy.PreviewImage);

            // The duplicate is appended at the end of the list.
            this.TemplateSelectorUserControl.ViewModel.Templates.Add(templateCopy);
        }

        private void Button_Click_3(object sender, RoutedEventArgs e)
        {
            var selectedTemplate = this.TemplateSelectorUserControl.ViewModel.SelectedTemplate;
            var selectedIndex = this.TemplateSelectorUserControl.ViewModel.Templates.IndexOf(selectedTemplate);

            // Index 0 is already first and -1 means nothing is selected, so nothing moves. For
            // example, index 2 is removed and reinserted at 1.
            if (selectedIndex <= 0) return;

            this.TemplateSelectorUserControl.ViewModel.Templates.Remove(selectedTemplate);
            this.TemplateSelectorUserControl.ViewModel.Templates.Insert(selectedIndex-1, selectedTemplate);
            this.TemplateSelectorUserControl.ViewModel.SelectedTemplate = selectedTemplate;
        }

        private void Button_Click_4(object sender, RoutedEventArgs e)
        {
            var selectedTemplate = this.TemplateSelectorUserControl.ViewModel.SelectedTemplate;
            var selectedIndex = this.TemplateSelectorUserControl.ViewModel.Templates.IndexOf(selectedTemplate);

            // Stops for no selection or for the last item at Count-1. For example, with 5
            // templates, index 3 moves to 4, while index 4 stays put.
            if (selectedIndex < 0 || selectedIndex >= this.TemplateSelectorUserControl.ViewModel.Templates.Count - 1) return;

            this.TemplateSelectorUserControl.ViewModel.Templates.Remove(selectedTemplate);
            this.TemplateSelectorUserControl.ViewModel.Templates.Insert(selectedIndex + 1, selectedTemplate);
            this.TemplateSelectorUserControl.ViewModel.SelectedTemplate = selectedTemplate;
        }

        private void Button_Click_5(object sender, RoutedEventArgs e)
        {
            var selectedTemplate = this.TemplateSelectorUserControl.ViewModel.SelectedTemplate;
            // Only the in-memory list changes; Templates.xml is rewritten only by the save
            // handler.
            this.TemplateSelectorUserControl.ViewModel.Templates.Remove(selectedTemplate);
        }
    }
}
