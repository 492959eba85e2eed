/*
 * Renders an invoice layout onto a WPF canvas and writes the edited canvas back out as JSON. load
 * or Create parse JSON into the template property, then DisplayTemplate clears the canvas and
 * Display turns each layout element into a Label, TextBlock, Image or Rectangle whose Tag holds
 * that element's descriptor. The template property must be set before displaying, because text and
 * label rendering read its font size, family and line spacing. save walks the canvas children in
 * order and copies each control's position, size and style back into its Tag descriptor, so child
 * order becomes layout order, which moveUp and moveDown change.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using TeltaVel.Server.TemplateMaker;
using Image = System.Windows.Controls.Image;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using VerticalAlignment = System.Windows.VerticalAlignment;
using TeltaVel.Lib.TemplateMaker;
using Color = System.Windows.Media.Color;
using Path = System.IO.Path;

namespace TeltaVel.Classes
{
  public class Templater
  {
    /// <summary>
    /// Target canvas; every child added here must carry a FactureTemplateElementDesign Tag, because
    /// save casts each Tag without checking it.
    /// </summary>
    private Canvas A4;

    /// <summary>
    /// Attached to each text block and label when it is created, so it must be assigned before a
    /// template is displayed; changing it later affects only controls created afterwards.
    /// </summary>
    public MouseButtonEventHandler txtMouseUp{get;set;}
    public MouseButtonEventHandler ImageClick{get;set;}

    public Templater(Canvas a4)
    {
      A4 = a4;
    }

    public FactureTemplate template { get; set; }

    /// <summary>
    /// Does not set the template property, so callers assign it first. Landscape, matched
    /// case-insensitively, swaps width and height; any other orientation gives the portrait size.
    /// Elements are added in layout order, so later ones stack above earlier ones.
    /// </summary>
    public void DisplayTemplate(FactureTemplate t)
    {
      A4.Children.Clear();

      if (t.orientation.Equals("landscape", StringComparison.InvariantCultureIgnoreCase))
      {
        A4.Height = 595;
        A4.Width = 842;
      }
      else
      {
        A4.Width = 595;
        A4.Height = 842;
      }

      foreach (FactureTemplateElementDesign r in t.layout)
      {
        
        Display(r);

      }

    }

    /// <summary>
    /// Null or unknown values such as "justify" fall back to Left, and matching ignores case.
    /// </summary>
    private TextAlignment getAlignment(string s)
    {
      if (s == null)
        return TextAlignment.Left;

      if (s.Equals("center", StringComparison.InvariantCultureIgnoreCase))
        return TextAlignment.Center;
      if (s.Equals("right", StringComparison.InvariantCultureIgnoreCase))
        return TextAlignment.Right;

      return TextAlignment.Left;
    }
    
    private UIElement DisplayText(FactureTemplateElementDesign r)
    {

      var txt = new TextBlock();
      txt.Tag = r;

      Canvas.SetLeft(txt, r.LeftCM);
      Canvas.SetTop(txt, r.TopCM);
      txt.Height = r.HeightCM;
      txt.Width = r.WidthCM;
      
      txt.MouseUp += txtMouseUp;

      txt.Text = r.getContent;


      txt.LineStackingStrategy = LineStackingStrategy.BlockLineHeight;
      // Line height is a multiple of the font size: lineSpacing 1.2 with fontSize 10 gives a fixed
      // 12 per line. BlockLineHeight makes WPF use that value instead of the font's own metrics.
      txt.LineHeight = template.lineSpacing.Value*template.fontSize.Value;
      txt.FontSize = template.fontSize.Value;

      txt.FontFamily = getFont(template.fontFamily);

      if (!String.IsNullOrEmpty(r.fontColor))
        txt.Foreground = new SolidColorBrush(StringToColor(r.fontColor));

      txt.TextAlignment = getAlignment(r.textAlign);

      if (r.fontWeight != null && r.fontWeight.Equals("bold", StringComparison.InvariantCultureIgnoreCase))
        txt.FontWeight = System.Windows.FontWeights.Bold;

      A4.Children.Add(txt);

      return txt;
    }

    /// <summary>
    /// Builds a family that resolves the named font from the Templates/Fonts folder under the
    /// application directory, with FontAwesome listed second as the fallback for glyphs the first
    /// font lacks.
    /// </summary>
    public FontFamily getFont(string filename)
    {
      return new FontFamily(new Uri(AppDomain.CurrentDomain.BaseDirectory), "./Templates/Fonts/#" + filename + ",./Templates/Fonts/#FontAwesome");
    }

    /// <summary>
    /// Expects "r,g,b". Fewer than three parts gives White, non-numeric parts make int.Parse throw,
    /// and values outside 0–255 wrap when cast to byte, so 300 becomes 44. Alpha is always 255.
    /// </summary>
    public Color getColor(string fontColor)
    {
      var s = fontColor.Split(',');
      if (s.Length < 3)
        return Colors.White;

      var R = int.Parse(s[0].Trim());
      var G = int.Parse(s[1].Trim());
      var B = int.Parse(s[2].Trim());

      return new Color() {R = (byte) R, G = (byte) G, B = (byte) B, A = 255};

    }


    /// <summary>
    /// Accepts either bare base64 or text with a prefix ending in a comma. With a comma, decoding
    /// starts after the first comma and stops two characters before the end; without one, the whole
    /// string is decoded. Strings shorter than two characters return null, and invalid base64 makes
    /// Convert throw, which DisplayImage catches.
    /// </summary>
    public BitmapImage getImageFromB64(string backgroundImage)
    {
      int pFrom = backgroundImage.IndexOf(",",StringComparison.InvariantCulture)+1;
      int pFrom2 = backgroundImage.IndexOf("/",StringComparison.InvariantCulture)+1;
      int pFrom3 = backgroundImage.IndexOf(";",StringComparison.InvariantCulture)+1;
      int pTo2 = backgroundImage.Length-2;

      if (pFrom < 0 || pFrom2 < 0 || pFrom3 < 0 || pTo2 < 0)
        return null;

      string s = backgroundImage;
      if (pFrom>0)
      {
        s = backgroundImage.Substring(pFrom, pTo2 - pFrom);
      }
      
      var bytes = Convert.FromBase64String(s);

      var ms = new MemoryStream(bytes);
      ms.Seek(0, SeekOrigin.Begin);
      BitmapImage bm = new BitmapImage();

      bm.BeginInit();
      bm.StreamSource = ms;
      bm.EndInit();

      return bm;
    }

    /// <summary>
    /// Width and height form a box; Uniform stretch keeps the aspect ratio inside it, anchored
    /// top-left. Any failure while decoding backgroundImage shows defaultLogo.png from the
    /// application directory instead.
    /// </summary>
    private UIElement DisplayImage(FactureTemplateElementDesign r)
    {
      var img = new Image();
      img.Tag = r;

      Canvas.SetLeft(img, r.LeftCM);
      Canvas.SetTop(img, r.TopCM);
      img.Height = r.HeightCM;
      img.Width = r.WidthCM;
      img.Stretch=Stretch.Uniform;
      img.VerticalAlignment=VerticalAlignment.Top;
      img.HorizontalAlignment=HorizontalAlignment.Left;

      try
      {
        var src = getImageFromB64(r.backgroundImage);

        img.Source = src;

        
      }catch(Exception ex)
      {
        var src=new BitmapImage(new Uri(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "defaultLogo.png")));

        img.Source = src;
      }
      

      A4.Children.Add(img);

      return img;
    }

    /// <summary>
    /// Chooses the control by priority: a non-blank mapping wins even when content is set, then
    /// non-blank content, then a non-blank backgroundImage. Anything else becomes a rectangle.
    /// </summary>
    public UIElement Display(FactureTemplateElementDesign r)
    {
      if (!string.IsNullOrWhiteSpace(r.mapping))
        return DisplayMapping(r);

      if (!string.IsNullOrWhiteSpace(r.content)
          && string.IsNullOrWhiteSpace(r.mapping))
      {
        return DisplayText(r);
      }

      if (!string.IsNullOrWhiteSpace(r.backgroundImage))
      {
        return DisplayImage(r);
      }

      // Rectangles use the raw left/top/width/height with 0 for missing values, not the CM
      // properties, and grow by 1 in each dimension. save subtracts that 1 again, so width 100 is
      // drawn as 101 and saved back as 100.
      var rect = new Rectangle();
      rect.Tag = r;

      Canvas.SetLeft(rect, r.left ?? 0);
      Canvas.SetTop(rect, r.top ?? 0);
      rect.Height = (r.height ?? 0) +1 ;
      rect.Width = (r.width ?? 0)+1;

      // A border is drawn only when borderWidth has a value; its colour is parsed with getColor,
      // which turns fewer than three parts into White.
      if (r.borderWidth.HasValue)
      {
        var brush = new SolidColorBrush(getColor(r.borderColor));

        rect.Stroke = brush;
        rect.StrokeThickness = r.borderWidth.Value;
      }

      if (!String.IsNullOrEmpty(r.backgroundColor))
        rect.Fill = new SolidColorBrush(getColor(r.backgroundColor));


      A4.Children.Add(rect);

      return rect;
    }

    /// <summary>
    /// Shows a mapped field as a label outlined in red. Margin and padding are zeroed so the text
    /// sits exactly at the element's position, and with no content the mapping name itself is
    /// displayed.
    /// </summary>
    private UIElement DisplayMapping(FactureTemplateElementDesign r)
    {
      var lbl = new Label();
      lbl.Tag = r;
      Canvas.SetLeft(lbl, r.LeftCM);
      Canvas.SetTop(lbl, r.TopCM);
      lbl.Height = r.HeightCM;
      lbl.Width = r.WidthCM;
      lbl.Margin=new Thickness(0);
      lbl.Padding=new Thickness(0);
      lbl.MouseUp += txtMouseUp;

      lbl.BorderBrush = new SolidColorBrush(Color.FromRgb(255, 50, 50)); // Red border
      lbl.BorderThickness = new Thickness(1);

      if (string.IsNullOrWhiteSpace(r.content))
        lbl.Content = r.mapping;
      else
        lbl.Content = r.getContent;

      lbl.FontSize = template.fontSize.Value;

      lbl.FontFamily = getFont(template.fontFamily);

      if (!String.IsNullOrEmpty(r.fontColor))
        lbl.Foreground = new SolidColorBrush(StringToColor(r.fontColor));

      if (r.fontWeight != null && r.fontWeight.Equals("bold", StringComparison.InvariantCultureIgnoreCase))
        lbl.FontWeight = System.Windows.FontWeights.Bold;

      // Maps the same alignment strings onto the label's content alignment, defaulting to left.
      lbl.HorizontalContentAlignment = HorizontalAlignment.Left;
      if (getAlignment(r.textAlign) == TextAlignment.Center)
        lbl.HorizontalContentAlignment = HorizontalAlignment.Center;
      if (getAlignment(r.textAlign) == TextAlignment.Right)
        lbl.HorizontalContentAlignment = HorizontalAlignment.Right;

      A4.Children.Add(lbl);

      return lbl;
    }



    /// <summary>
    /// Any parse or display error only shows a generic message; if ReadJson fails, the previous
    /// template stays in place.
    /// </summary>
    public void load(string json)
    {
      try
      {
        template = FactureTemplate.ReadJson(json);
        DisplayTemplate(template);
      }
      catch (System.Exception ex)
      {
        MessageBox.Show("Error reading template");
      }
    }
    /// <summary>
    /// Replaces each TEMPLATE_ key in the JSON with its localized text from MyUtils.GetText before
    /// the JSON is parsed.
    /// </summary>
    public static string Translate(string json)
    {
      
      return FactureTemplate.ReplaceVars(new Dictionary<string, string>()
      {
        { "TEMPLATE_ADDRESS", MyUtils.GetText("TEMPLATE_ADDRESS") },
        { "TEMPLATE_DATE", MyUtils.GetText("TEMPLATE_DATE") },
        { "TEMPLATE_CLIENT_NUMBER", MyUtils.GetText("TEMPLATE_CLIENT_NUMBER") },
        { "TEMPLATE_TOTALVAT", MyUtils.GetText("TEMPLATE_TOTALVAT") },
        { "TEMPLATE_DESCRIPTION", MyUtils.GetText("TEMPLATE_DESCRIPTION") },
        { "TEMPLATE_QTY", MyUtils.GetText("TEMPLATE_QTY") },
        { "TEMPLATE_PPU", MyUtils.GetText("TEMPLATE_PPU") },
        { "TEMPLATE_TOTAL_NET", MyUtils.GetText("TEMPLATE_TOTAL_NET") },
        { "TEMPLATE_DETAIL_VAT", MyUtils.GetText("TEMPLATE_DETAIL_VAT") },
        { "TEMPLATE_TOTAL", MyUtils.GetText("TEMPLATE_TOTAL") },
        { "TEMPLATE_INVOICE", MyUtils.GetText("TEMPLATE_INVOICE") },
        { "TEMPLATE_VATNUMBER", MyUtils.GetText("TEMPLATE_VATNUMBER") },
        { "TEMPLATE_DISCOUNT", MyUtils.GetText("TEMPLATE_DISCOUNT") },
        { "TEMPLATE_CODE_TVA", MyUtils.GetText("TEMPLATE_CODE_TVA") }
      }, json);
      
    }
    /// <summary>
    /// Unlike load, this path localizes the placeholders and merges the company info into the JSON
    /// before rendering. It has no error handling, so failures reach the caller.
    /// </summary>
    public void Create(String json, MyCompanyInfoModel company)
    {
      json = Translate(json);
      template = FactoryTemplate.ApplyCompanyInfo(json, company);
      DisplayTemplate(template);
    }

    public string save()
    {
      return save(false);
    }
    /// <summary>
    /// Mutates the descriptors stored in each child's Tag rather than copying them, then replaces
    /// template.layout with them in canvas child order. Positions and sizes are rounded to whole
    /// numbers, so 12.6 becomes 13. Labels match no type branch and keep only position and size.
    /// </summary>
    public string save(bool masterTemplateMode)
    {
      var elements = new List<FactureTemplateElementDesign>(A4.Children.Count);
      foreach (FrameworkElement uiElement in A4.Children)
      {
        var desc = uiElement.Tag as FactureTemplateElementDesign;

        desc.left = (int)Math.Round((double)uiElement.GetValue(Canvas.LeftProperty));
        desc.top = (int)Math.Round((double)uiElement.GetValue(Canvas.TopProperty));
        desc.height = (int)Math.Round((double)uiElement.GetValue(FrameworkElement.HeightProperty));
        desc.width = (int)Math.Round((double)uiElement.GetValue(FrameworkElement.WidthProperty));

        if (uiElement is Rectangle)
        {
          var artefact = uiElement as Rectangle;

          if (artefact.Fill != null)
            desc.backgroundColor = colorToString((artefact.Fill as SolidColorBrush).Color);

          if (artefact.Stroke != null)
            desc.borderColor = colorToString((artefact.Stroke as SolidColorBrush).Color);

          desc.height = desc.height - 1;
          desc.width = desc.width - 1;

        }
        else
        if (uiElement is TextBlock)
        {
          var artefact = uiElement as TextBlock;

          desc.content = artefact.Text;
          // Alignment is written back as the lower-case strings that getAlignment reads.
          desc.textAlign = "left";
          if (artefact.TextAlignment == System.Windows.TextAlignment.Center)
            desc.textAlign = "center";
          if (artefact.TextAlignment == System.Windows.TextAlignment.Right)
            desc.textAlign = "right";

          desc.fontSize = (float)artefact.FontSize;
          // FontWeight.ToString gives "Bold" or "Normal"; the bold checks compare
          // case-insensitively, so "Bold" round-trips.
          desc.fontWeight = artefact.FontWeight.ToString();
          desc.fontColor = colorToString((artefact.Foreground as SolidColorBrush).Color);
        }
        else
        if (uiElement is Image)
        {
          var artefact = uiElement as Image;

          // In master template mode the image is replaced by the %%LOGO%% token. Otherwise it is
          // re-encoded as bare base64 PNG, which getImageFromB64 decodes whole because it contains
          // no comma.
          if (masterTemplateMode)
            desc.backgroundImage = "%%LOGO%%";
          else
            desc.backgroundImage = ImageToB64(artefact.Source as BitmapImage);

        }

        elements.Add(desc);
      }
      template.layout = elements.ToArray();

      return template.WriteJson();
    }

    /// <summary>
    /// Re-encodes the bitmap as PNG whatever its original format, and returns plain base64 with no
    /// prefix.
    /// </summary>
    public string ImageToB64(BitmapImage viewModelImage)
    {

      var encoder = new PngBitmapEncoder();
      encoder.Frames.Add(BitmapFrame.Create(viewModelImage));
      using (MemoryStream stream = new MemoryStream())
      {
        encoder.Save(stream);
        return Convert.ToBase64String(stream.ToArray());
      }
    }

    /// <summary>
    /// Every part must parse as an integer, with surrounding spaces allowed. Only the first three
    /// parts are used, fewer than three throws, and values wrap on the byte cast.
    /// </summary>
    public static Color StringToColor(string s)
    {
      int[] rgb = s.Split(',').Select(item => int.Parse(item)).ToArray();
      return Color.FromRgb((byte)rgb[0], (byte)rgb[1], (byte)rgb[2]);
    }

    /// <summary>
    /// Inverse of StringToColor, for example red gives "255,0,0"; alpha is dropped.
    /// </summary>
    public static string colorToString(Color c)
    {
      return String.Format("{0},{1},{2}", c.R.ToString(), c.G.ToString(), c.B.ToString());
    }

    /// <summary>
    /// Packages the template property, not the canvas, so edits on the canvas are included only
    /// after save has copied them into the descriptors. Fonts resolve from the same Templates/Fonts
    /// folder that getFont uses.
    /// </summary>
    public void export()
    {
      var t = new TeltaVel.Lib.TemplateMaker.TemplateMaker()
      {
        FontPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "./Templates/Fonts/"),
        FallbackFont = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "./Templates/Fonts/FontAwesome.ttf"),
        
      };

      TemplateManager.InstallTemplate(t.MakeEzf(template));
    }

    /// <summary>
    /// Only text blocks and labels change, since rectangles and images have no font; the template's
    /// fontFamily is not updated here.
    /// </summary>
    public void changeFont(string viewModelSelectedFont)
    {

      foreach (FrameworkElement el in A4.Children)
      {
        if (el is TextBlock)
        {
          ((TextBlock)el).FontFamily = getFont(viewModelSelectedFont);
        }
        else
        if (el is Label)
        {
          ((Label)el).FontFamily = getFont(viewModelSelectedFont);
        }
      }
    }

    /// <summary>
    /// Later children draw above earlier ones, so moving an element to the end brings it to the
    /// front and the next save writes it last.
    /// </summary>
    public void moveUp(FrameworkElement viewModelSelectedElement)
    {
      A4.Children.Remove(viewModelSelectedElement);
      A4.Children.Insert(A4.Children.Count, viewModelSelectedElement);
      
    }

    /// <summary>
    /// Inserting at index 0 puts the element behind all others and makes it first in the saved
    /// layout.
    /// </summary>
    public void moveDown(FrameworkElement viewModelSelectedElement)
    {
      A4.Children.Remove(viewModelSelectedElement);
      A4.Children.Insert(0, viewModelSelectedElement);
    }
  }
  

  
}
