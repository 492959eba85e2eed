/*
 * Edits a document template drawn on the A4 canvas, using a Templater that builds canvas elements
 * from template JSON and company info and serialises them back to JSON. A left press on a canvas
 * child selects it and records where the press and the element started. Once the mouse moves past
 * the system drag distance, mouse moves set the view model's X and Y; releasing the button or
 * leaving the window commits the position through the view model. Arrow keys nudge the selection
 * and Delete removes it. Double-clicks or Templater callbacks open modal editors that write back
 * only on OK, and every change sets _isDirty, which exit() checks on close.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization.Json;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using TeltaVel.Classes;
using TeltaVel.Views;
using TeltaVel.Lib.TemplateMaker;
using TeltaVel.Server.TemplateMaker;
using MahApps.Metro.Controls;
using Microsoft.Win32;
using WPFLocalizeExtension.Extensions;

namespace TeltaVel
{
    /// <summary>
    /// Interaction logic for EditTemplateWindow.xaml
    /// </summary>
    public partial class EditTemplateWindow : MetroWindow
    {
        /// <summary>
        /// The view model is taken from the DataContext set in XAML, so it is null if that context
        /// has another type. The Templater is bound to the A4 canvas and given this window's image
        /// and text handlers, so clicks on elements it creates open the same editors as a
        /// double-click.
        /// </summary>
        public EditTemplateWindow()
        {
            InitializeComponent();
            ViewModel = DataContext as EditTemplateWindowVM;
            templater = new Templater(A4);
            templater.ImageClick = this.ImageClick;
            templater.txtMouseUp = this.TxtOnMouseUp;
        }

        public EditTemplateWindowVM ViewModel
        {
            get;
            set;
        }
        /// <summary>
        /// Owns the canvas content; loading, adding, reordering and saving all go through it.
        /// </summary>
        public Templater templater;

        /// <summary>
        /// Set by every edit path and cleared only by save() or by a Yes or No answer in exit().
        /// </summary>
        private bool _isDirty = false;

        /// <summary>
        /// Stores the template JSON in the settings and saves them on the UI thread, then runs
        /// export on a worker thread while the busy indicator stays on. The dirty flag is cleared
        /// only after export returns.
        /// </summary>
        private async Task save()
        {

            BusyIndicator.IsBusy = true;
            TeltaVel.Classes.MySettings.Instance.MyTemplateJSON = templater.save();
            TeltaVel.Classes.MySettings.Instance.SaveSettings();

            await  Task.Run(() =>
            {
                templater.export();
            });

            
            _isDirty = false;
             BusyIndicator.IsBusy = false;

        }
        /// <summary>
        /// Asks for company details first and then for a template; cancelling either dialog stops
        /// before the canvas changes. The company returned by the first dialog, not the one in
        /// settings, is passed to Create.
        /// </summary>
        private void btnLoad(object sender, RoutedEventArgs e)
        {


            TeltaVel.CompanyInfoWindow companyInfoWindow = new TeltaVel.CompanyInfoWindow();
            companyInfoWindow.uc.ViewModel.Load(TeltaVel.Classes.MySettings.Instance.MyCompany);
            if (companyInfoWindow.ShowDialog() != true) return;
            MyCompanyInfoModel myCompany = companyInfoWindow.uc.ViewModel.Save();

            TeltaVel.TemplateSelector templateSelectorWindow = new TeltaVel.TemplateSelector();
            if (templateSelectorWindow.ShowDialog() != true) return;

            TeltaVel.Server.TemplateMaker.FactoryTemplate factoryTemplate =  templateSelectorWindow.uc.ViewModel.SelectedTemplate;
            if (factoryTemplate != null)
            {
                templater.Create(factoryTemplate.JSON, myCompany);
                _isDirty = true;
            }

           
        }

        /// <summary>
        /// Edits an Image's source in a modal dialog. A source that is not a BitmapImage reaches
        /// the dialog as null, which makes it open its file picker on load. The event args are
        /// never read, so OpenEditWindow can pass null.
        /// </summary>
        private void ImageClick(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            Image img = sender as Image;
            if (img == null) return;
            ImageEditWindow imageEditWindow = new ImageEditWindow();
            imageEditWindow.ViewModel.Image = img.Source as BitmapImage;
            imageEditWindow.Owner = this;
            if (imageEditWindow.ShowDialog() == true)
            {
                img.Source = imageEditWindow.ViewModel.Image;
            }
        }

        /// <summary>
        /// Prefills the dialog only from solid brushes; other brush kinds leave the dialog's
        /// defaults. On OK both fill and stroke become solid brushes, even if only one was solid
        /// before.
        /// </summary>
        private void RectClick(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            Rectangle rect = sender as Rectangle;
            TeltaVel.RectangleEditWindow rectangleEditWindow = new TeltaVel.RectangleEditWindow();

            if (rect.Fill is SolidColorBrush)
                rectangleEditWindow.ViewModel.FillColorString = Templater.colorToString(((SolidColorBrush) (rect.Fill)).Color);
            if(rect.Stroke is SolidColorBrush)
                rectangleEditWindow.ViewModel.BorderColorString = Templater.colorToString(((SolidColorBrush)(rect.Stroke)).Color);


            rectangleEditWindow.Owner = this;
            if (rectangleEditWindow.ShowDialog() == true)
            {
                rect.Fill =  new SolidColorBrush( rectangleEditWindow.ViewModel.FillColor);
                rect.Stroke = new SolidColorBrush(rectangleEditWindow.ViewModel.BorderColor);
                
            }
        }

        /// <summary>
        /// Copies the text, weight, alignment, colour and font into the editor. The foreground is
        /// cast directly, so it must be a SolidColorBrush. Any weight other than Bold shows as not
        /// bold and is written back as Normal.
        /// </summary>
        private void TxtOnMouseUp(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            TextBlock txt = sender as TextBlock;
            if (txt == null) return;
            TexteditWindow texteditWindow = new TexteditWindow();
            texteditWindow.Owner = this;
            texteditWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            
            texteditWindow.ViewModel.Text = txt.Text;
            texteditWindow.ViewModel.isBold = txt.FontWeight == FontWeights.Bold;
            texteditWindow.ViewModel.isLeft = txt.TextAlignment == TextAlignment.Left;
            texteditWindow.ViewModel.isCenter = txt.TextAlignment == TextAlignment.Center;
            texteditWindow.ViewModel.isRight = txt.TextAlignment == TextAlignment.Right;
            texteditWindow.ViewModel.FontColor = ((SolidColorBrush) (txt.Foreground)).Color;
            texteditWindow.ViewModel.DisplayFont = txt.FontFamily;
            

            if (texteditWindow.ShowDialog() != true) return;


            txt.FontWeight = FontWeights.Normal;
            if (texteditWindow.ViewModel.isBold) { txt.FontWeight = FontWeights.Bold; }
            txt.Text = texteditWindow.ViewModel.Text;
            

            txt.TextAlignment = TextAlignment.Left;
             txt.Foreground = new SolidColorBrush(texteditWindow.ViewModel.FontColor);
            txt.FontFamily = texteditWindow.ViewModel.DisplayFont;


            // The alignment chosen in the editor replaces the Left set earlier.
            txt.TextAlignment = texteditWindow.ViewModel.TextAlignment;

           
        }


     



        /// <summary>
        /// Unlike btnLoad, this uses the company already stored in settings and asks for nothing
        /// else.
        /// </summary>
        private void btnTemplate(object sender, RoutedEventArgs e)
        {

            TeltaVel.TemplateSelector templateSelectorWindow = new TeltaVel.TemplateSelector();

            if (templateSelectorWindow.ShowDialog() == true && templateSelectorWindow.uc.ViewModel.SelectedTemplate != null)
            {
                TeltaVel.Server.TemplateMaker.FactoryTemplate factoryTemplate = templateSelectorWindow.uc.ViewModel.SelectedTemplate;
                templater.Create(factoryTemplate.JSON, TeltaVel.Classes.MySettings.Instance.MyCompany);
                _isDirty = true;
            }
        }

        /// <summary>
        /// Button release is caught both on the window and in preview on A4, so a drag ends
        /// wherever the button goes up; StopDragging ignores the second call.
        /// </summary>
        private void MetroWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.MouseLeftButtonUp += new MouseButtonEventHandler(DragFinishedMouseHandler);
            this.MouseMove += new MouseEventHandler(Window1_MouseMove);
            this.MouseLeave += new MouseEventHandler(Window1_MouseLeave);
            A4.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(myCanvas_PreviewMouseLeftButtonDown);
            A4.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(DragFinishedMouseHandler);
            // The same key handler is registered in preview on four nested elements. It marks the
            // keys it uses as handled, so later handlers on the tunnel skip them: one press moves
            // the element only once, and the ScrollViewer does not scroll on arrow keys.
            this.ScrollViewer.PreviewKeyDown += new KeyEventHandler(A4OnKeyDown);
            this.PreviewKeyDown += new KeyEventHandler(A4OnKeyDown);
            this.A4.PreviewKeyDown += new KeyEventHandler(A4OnKeyDown);
            this.Viewbox.PreviewKeyDown += new KeyEventHandler(A4OnKeyDown);

        }

        /// <summary>
        /// Moves the selection by 1 unit, or by 10 when Shift is the only modifier held, so
        /// Shift+Ctrl still gives 1. Up lowers Y because canvas Y grows downward. Example: Y = 40
        /// and Shift+Up gives 30.
        /// </summary>
        private void A4OnKeyDown(object sender, KeyEventArgs keyEventArgs)
        {
            if (this.ViewModel.SelectedElement == null) return;
            FrameworkElement fe = this.ViewModel.SelectedElement;

            int increment = 1;
            if (keyEventArgs.KeyboardDevice.Modifiers == ModifierKeys.Shift)
            {
                increment = 10;
            }
            // Set to handled up front and reset to false in the final else, so keys other than the
            // arrows and Delete reach the rest of the window.
            keyEventArgs.Handled = true;
            if (keyEventArgs.Key == Key.Up)
            {
                ViewModel.Y = ViewModel.Y - increment;
                _isDirty = true;
            }
            else if (keyEventArgs.Key == Key.Down)
            {
                ViewModel.Y = ViewModel.Y + increment;
                _isDirty = true;
            }
            else if (keyEventArgs.Key == Key.Left)
            {
                ViewModel.X = ViewModel.X - increment;
                _isDirty = true;
            }
            else if (keyEventArgs.Key == Key.Right)
            {
                ViewModel.X = ViewModel.X + increment;
                _isDirty = true;
            }
            else if (keyEventArgs.Key == Key.Delete)
            {
                // Delete takes the element off the canvas and clears the selection through fe,
                // which is written back below.
                _isDirty = true;
                A4.Children.Remove(fe);
                fe = null;
            }
            else
            {
                keyEventArgs.Handled = false;
            }

            if (keyEventArgs.Key == Key.LeftShift)
            {
                _isShiftDown = true;
            }
            else
            {
                _isShiftDown = false;
            }
            // Writes back the same element after an arrow key, or null after Delete.
            ViewModel.SelectedElement = fe;
        }

        private void Window1_MouseLeave(object sender, MouseEventArgs e)
        {
            StopDragging();
            e.Handled = true;
        }

        private void DragFinishedMouseHandler(object sender, MouseButtonEventArgs e)
        {
            StopDragging();
            e.Handled = true;
        }

        /// <summary>
        /// Acts only if a press started on an element. It then resets both drag flags, marks the
        /// template dirty even if the mouse never moved, and has the view model commit X and Y to
        /// the element.
        /// </summary>
        void StopDragging()
        {
            if (_isDown)
            {
                _isDown = false;
                _isDragging = false;
                _isDirty = true;
                ViewModel.updateSelectedElementPos();
            }
        }

        /// <summary>
        /// Nothing moves until the pointer is farther than the system drag distance from the press
        /// point on either axis, so small jitters during a click leave the element in place.
        /// </summary>
        void Window1_MouseMove(object sender, MouseEventArgs e)
        {
            if (_isDown)
            {

                if (!_isDragging)
                {
                    if ((Math.Abs(e.GetPosition(A4).X - _startPoint.X) > SystemParameters.MinimumHorizontalDragDistance) ||
                        (Math.Abs(e.GetPosition(A4).Y - _startPoint.Y) > SystemParameters.MinimumVerticalDragDistance))
                        _isDragging = true;
                }
                if (_isDragging)
                {
                    Point position = Mouse.GetPosition(A4);
                    // The element keeps its offset from the pointer. Example: a press at (50, 40)
                    // on an element at left 30, top 20, with the pointer now at (60, 45), gives
                    // left round(60 - 20) = 40 and top round(45 - 20) = 25.
                    double top = (Math.Round(position.Y - (_startPoint.Y - _originalTop)));
                    double left = (Math.Round(position.X - (_startPoint.X - _originalLeft)));
                    ViewModel.Y = top;
                    ViewModel.X = left;
                    
                }
            }
        }

      

        /// <summary>
        /// Clears the current selection if a press made one.
        /// </summary>
        void Window1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (selected)
            {
                selected = false;
                ViewModel.SelectedElement = null;
            }
        }

        /// <summary>
        /// Every press on the canvas first drops the old selection. A press whose source is a
        /// child, not the canvas itself, selects that child and records the press point and its
        /// Canvas.Left and Canvas.Top for the drag arithmetic. Marking the press handled keeps it
        /// from reaching the child.
        /// </summary>
        void myCanvas_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (selected)
            {
                selected = false;
                ViewModel.SelectedElement = null;
            }

            if (e.Source != A4)
            {
                _isDown = true;
                _startPoint = e.GetPosition(A4);

                ViewModel.SelectedElement = e.Source as FrameworkElement;
                _originalLeft = Canvas.GetLeft(ViewModel.SelectedElement);
                _originalTop = Canvas.GetTop(ViewModel.SelectedElement);

                selected = true;
                e.Handled = true;
            }

            // On a double-click the second press has just reselected the element, so its editor
            // opens; on empty canvas the selection is null and nothing opens.
            if(e.ClickCount == 2) OpenEditWindow(ViewModel.SelectedElement);


        }

        /// <summary>
        /// Matches exact types only, so subclasses of TextBlock, Image or Rectangle open no editor.
        /// It passes null event args, which none of the three handlers read.
        /// </summary>
        public void OpenEditWindow(UIElement selectedElement)
        {
            if (selectedElement == null) return;
            if (selectedElement.GetType() == typeof (TextBlock))
            {
                TxtOnMouseUp(selectedElement as TextBlock, null);
            }
            else if (selectedElement.GetType() == typeof(Image))
            {
                ImageClick(selectedElement as Image, null);
            }
            else if (selectedElement.GetType() == typeof(Rectangle))
            {
                RectClick(selectedElement as Rectangle, null);
            }
        }

        /// <summary>
        /// True while the left button is down after a press on an element, or after an add button
        /// places a new element.
        /// </summary>
        private bool _isDown;
        /// <summary>
        /// Set once movement passes the drag threshold; from then on, mouse moves reposition the
        /// selection.
        /// </summary>
        private bool _isDragging;
        private bool selected;
        /// <summary>
        /// The press position in A4 coordinates, used with the two fields below to keep the
        /// pointer's offset during a drag.
        /// </summary>
        private Point _startPoint;

        private double _originalLeft;

        private double _originalTop;

        /// <summary>
        /// Creates a 100 by 100 rectangle at (100, 100) with a 1 unit border in the chosen colours,
        /// then selects it and sets both drag flags. Later mouse moves reposition it, using the
        /// press point and offsets left from the previous press.
        /// </summary>
        private void btnAddRect(object sender, RoutedEventArgs e)
        {
            
            TeltaVel.RectangleEditWindow rectangleEditWindow = new TeltaVel.RectangleEditWindow();
            rectangleEditWindow.Owner = this;
            rectangleEditWindow.ViewModel.BorderColor = Colors.Black;
            rectangleEditWindow.ViewModel.FillColor = Colors.White;
            if (rectangleEditWindow.ShowDialog() == true)
            {
                FactureTemplateElementDesign design = new FactureTemplateElementDesign();
                design.borderWidth = 1;
                design.backgroundColor = rectangleEditWindow.ViewModel.FillColorString;
                design.borderColor = rectangleEditWindow.ViewModel.BorderColorString;
                design.height = 100;
                design.width = 100;
                design.top = 100;
                design.left = 100;

                UIElement newElement  = templater.Display(design);
                _isDirty = true;
                this.ViewModel.SelectedElement = newElement as FrameworkElement;
                _isDown = true;
                _isDragging = true;
            }
        }

        /// <summary>
        /// Stores the image in the design as the base64 string from ImageToB64, then places and
        /// selects it as btnAddRect does.
        /// </summary>
        private void btnAddImage(object sender, RoutedEventArgs e)
        {
            ImageEditWindow imageEditWindow = new ImageEditWindow();
            imageEditWindow.Owner = this;
            if (imageEditWindow.ShowDialog() == true)
            {
                FactureTemplateElementDesign design = new FactureTemplateElementDesign();
                design.backgroundImage = templater.ImageToB64(imageEditWindow.ViewModel.Image);
                design.height = 100;
                design.width = 100;
                design.top = 100;
                design.left = 100;
                
                UIElement newElement =  templater.Display(design);
                _isDirty = true;
                this.ViewModel.SelectedElement = newElement as FrameworkElement;
                _isDown = true;
                _isDragging = true;
            }

        }

        /// <summary>
        /// Maps the editor state to design strings: weight becomes "normal" or "bold", and
        /// alignment becomes "left", "center" or "right". Any other alignment, such as Justify, is
        /// saved as "left".
        /// </summary>
        private void btnAddText(object sender, RoutedEventArgs e)
        {
            TexteditWindow texteditWindow = new TexteditWindow();
            texteditWindow.Owner = this;
            texteditWindow.ViewModel.FontColor = Colors.Black;

            if (texteditWindow.ShowDialog() == true)
            {
                FactureTemplateElementDesign design = new FactureTemplateElementDesign();
                design.content = texteditWindow.ViewModel.Text;
                design.height = 100;
                design.width = 100;
                design.top = 100;
                design.left = 100;
                design.fontWeight = "normal";
                if (texteditWindow.ViewModel.isBold) { design.fontWeight = "bold"; }
                
                design.fontColor = Templater.colorToString(texteditWindow.ViewModel.FontColor);

                design.textAlign = "left";
                if (texteditWindow.ViewModel.TextAlignment == TextAlignment.Center) design.textAlign = "center";
                else if (texteditWindow.ViewModel.TextAlignment == TextAlignment.Right) design.textAlign = "right";
                
                UIElement newElement = templater.Display(design);
                _isDirty = true;
                this.ViewModel.SelectedElement = newElement as FrameworkElement;
                _isDown = true;
                _isDragging = true;
            }
        }

        /// <summary>
        /// Returns true when closing may go ahead and false on Cancel. A clean window returns true
        /// without setting DialogResult; otherwise Yes closes with DialogResult true and No with
        /// false. Nothing inside awaits, so the returned task is already complete.
        /// </summary>
        private async Task<bool> exit()
        {
            if (_isDirty)
            {
                MessageBoxResult result = MessageBox.Show(TeltaVel.Classes.MyUtils.GetText("msgBoxUnsavedChangesContent"),
                    TeltaVel.Classes.MyUtils.GetText("msgBoxUnsavedChangesTitle"), MessageBoxButton.YesNoCancel,
                    MessageBoxImage.Question);

                // Setting DialogResult closes the window and runs Closing, which must then find it
                // clean and not ask again.
                if (result == MessageBoxResult.Yes)
                {
                    _isDirty = false;
                    DialogResult = true;
                    return true;
                }
                if (result == MessageBoxResult.No)
                {
                    _isDirty = false;
                    DialogResult = false;
                    return true;
                }
                if (result == MessageBoxResult.Cancel)
                {
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// A clean window leaves DialogResult unset, so Close is called here; Closing then runs
        /// exit() again, finds the window clean and lets it close.
        /// </summary>
        private async void btnExit(object sender, RoutedEventArgs e)
        {
            // After a Yes or No the DialogResult has closed the window already.
            if (await exit() && DialogResult == null)
            {

                Close();
            }
        }
        /// <summary>
        /// Because exit() completes without yielding, the await resumes before this handler
        /// returns, so e.Cancel still takes effect. If exit() ever yielded, the cancel would come
        /// too late.
        /// </summary>
        private async void MetroWindow_Closing(object sender, CancelEventArgs e)
        {

            if (await exit() == false)
            {
                e.Cancel = true;
            }
        }
        /// <summary>
        /// The chosen font is stored on the template object and also applied through changeFont to
        /// the elements already on the canvas.
        /// </summary>
        private void btnProperties(object sender, RoutedEventArgs e)
        {

            TeltaVel.EditTemplatePropertiesWindow templatePropertiesWindow = new TeltaVel.EditTemplatePropertiesWindow();
            templatePropertiesWindow.ViewModel.SelectedFont = templater.template.fontFamily;
            if (templatePropertiesWindow.ShowDialog() == true)
            {
                templater.template.fontFamily = templatePropertiesWindow.ViewModel.SelectedFont;
                templater.changeFont(templatePropertiesWindow.ViewModel.SelectedFont);
                _isDirty = true;
            }


        }

        private bool _isShiftDown;

        private void MetroWindow_ContentRendered(object sender, EventArgs e)
        {
        }

        private void btnUpclick(object sender, RoutedEventArgs e)
        {
            templater.moveUp(this.ViewModel.SelectedElement);
        }

        private void btnDownClick(object sender, RoutedEventArgs e)
        {
            templater.moveDown(this.ViewModel.SelectedElement);
        }

        /// <summary>
        /// The first pass collects each distinct colour string from the solid fills and strokes of
        /// rectangles on the canvas. Example: a red-filled, black-bordered rectangle and a second
        /// red-filled one give two entries, red and black. The second pass swaps any solid fill or
        /// stroke whose string is a key in the returned map, so mapping red to blue recolours both
        /// fills.
        /// </summary>
        private void btnColorReplace(object sender, RoutedEventArgs e)
        {

             List<string> colors = new List<string>();
            foreach ( UIElement element in A4.Children)
            {
                if (element is Rectangle)
                {
                    Rectangle rect = element as Rectangle;
                    if (rect.Fill is SolidColorBrush)
                    {
                        string color = Templater.colorToString(((SolidColorBrush) (rect.Fill)).Color);
                        if (!colors.Contains(color))
                        {
                            colors.Add(color);
                        }
                    }
                    if (rect.Stroke is SolidColorBrush)
                    {
                        string color = Templater.colorToString(((SolidColorBrush)(rect.Stroke)).Color);
                        if (!colors.Contains(color))
                        {
                            colors.Add( color);
                        }
                    }
                }
            }

            TeltaVel.EditTemplateColorReplacer colorReplacer = new TeltaVel.EditTemplateColorReplacer(colors);
            if (colorReplacer.ShowDialog() == true)
            {
                Dictionary<string, string> colorChange = colorReplacer.GetColorReplaces();
                foreach (object uiElement in A4.Children)
                {
                    if (uiElement.GetType() == typeof(Rectangle))
                    {
                        Rectangle rect = uiElement as Rectangle;
                        string colorString = rect.Fill is SolidColorBrush ? Templater.colorToString(((SolidColorBrush) (rect.Fill)).Color) : null;
                        if (colorString != null && colorChange.ContainsKey(colorString))
                        {
                            rect.Fill = new SolidColorBrush(Templater.StringToColor(colorChange[colorString]));
                        }
                        if(rect.Stroke is SolidColorBrush)
                        {
                            colorString = Templater.colorToString(((SolidColorBrush)(rect.Stroke)).Color);
                            if (colorChange.ContainsKey(colorString))
                            {
                                rect.Stroke = new SolidColorBrush(Templater.StringToColor(colorChange[colorString]));
                            }
                        }
                    }

                }
                // Marked dirty on OK even when the map changes nothing.
                _isDirty = true;
            }
        }
    }
}
