/*
 * Backs a text editing view. It holds text, font, colour, bold and alignment choices and raises
 * PropertyChanged for each of them, and also for the derived ColorBrush, FontWeight and
 * TextAlignment values when their sources change. The three alignment flags behave like radio
 * buttons, and choosing a font name rebuilds the DisplayFont preview.
 */
using TeltaVel.Annotations;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;

namespace TeltaVel.Views
{
  public class TexteditWindowViewModel : INotifyPropertyChanged
  {
    public event PropertyChangedEventHandler PropertyChanged;
    private string _text;
    private bool _isLeft;
    private bool _isCenter;
    private bool _isRight;
    private bool _isBold;
    private Color _fontColor;
    private IList<string> _fontsList;
    private string _selectedFont;
    private FontFamily _displayFont;
    private TextAlignment _textAlignment;

    /// <summary>
    /// A new brush is created on every read; FontColor's setter announces this property so bindings
    /// fetch it again.
    /// </summary>
    public SolidColorBrush ColorBrush => new SolidColorBrush(FontColor);

    public FontWeight FontWeight => isBold ? FontWeights.Bold : FontWeights.Normal;

    /// <summary>
    /// Center is checked before right; with all three flags false the result is Left.
    /// </summary>
    public TextAlignment TextAlignment => isCenter ? TextAlignment.Center : isRight ? TextAlignment.Right : TextAlignment.Left;
    public bool isLeft
    {
      get => _isLeft;
      set
      {
        if (value == _isLeft) return;
        _isLeft = value;
        // Setting a flag true clears the other two through their setters, which raise their own
        // notifications. Setting one false does not select another, so the computed alignment
        // falls back to Left.
        if (value)
        {
          isCenter=false;
          isRight=false;
        }
        OnPropertyChanged();
        OnPropertyChanged(nameof(TextAlignment));
      }
    }

    public bool isCenter
    {
      get => _isCenter;
      set
      {
        if (value == _isCenter) return;
        _isCenter = value;
        if (value)
        {
          isLeft=false;
          isRight=false;
        }
        OnPropertyChanged();
        OnPropertyChanged(nameof(TextAlignment));
      }
    }

    public bool isRight
    {
      get => _isRight;
      set
      {
        if (value == _isRight) return;
        _isRight = value;
        if (value)
        {
          isCenter=false;
          isLeft=false;
        }
        OnPropertyChanged();
        OnPropertyChanged(nameof(TextAlignment));
      }
    }

    /// <summary>
    /// FontAwesome is listed first and the given file second, so FontAwesome is the primary family
    /// in this preview and the chosen font only fills glyphs it lacks.
    /// </summary>
    public void loadFont(string file)
    {
      DisplayFont = new FontFamily(new Uri(AppDomain.CurrentDomain.BaseDirectory), "./Templates/Fonts/#FontAwesome," + file);
      
    }

    public FontFamily DisplayFont
    {
      get => _displayFont;
      set
      {
        if (Equals(value, _displayFont))
          return;
        _displayFont = value;
        
        OnPropertyChanged();
      }
    }

    public bool isBold
    {
      get => _isBold;
      set
      {
        if (value == _isBold) return;
        _isBold = value;
        OnPropertyChanged();
        OnPropertyChanged(nameof(FontWeight));
      }
    }

    public string SelectedFont
    {
      get => _selectedFont;
      set
      {
        if (value == _selectedFont) 
          return;
        _selectedFont = value;
        OnPropertyChanged();
        // Each new font name rebuilds DisplayFont, which raises a notification only if the
        // resulting family differs.
        loadFont(value);
      }
    }

    public IList<string> FontsList
    {
      get => _fontsList;
      set
      {
        // There is no equality check, so every assignment raises a notification.
        _fontsList = value;
        OnPropertyChanged();
      }
    }

    public Color FontColor
    {
      get => _fontColor;
      set
      {
        if (value.Equals(_fontColor))
          return;
        _fontColor = value;
        OnPropertyChanged();
        OnPropertyChanged(nameof(ColorBrush));
      }
    }

    public string Text
    {
      get => _text;
      set
      {
        if (value == _text)
          return;
        _text = value;
        OnPropertyChanged();
      }
    }

    [NotifyPropertyChangedInvocator]
    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
  }
}
