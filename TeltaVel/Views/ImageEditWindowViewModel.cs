/*
 * Holds the image shown by an image edit view and raises PropertyChanged so bindings refresh when
 * it is replaced.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Media.Imaging;
using TeltaVel.Annotations;

namespace TeltaVel.Views
{
  public class ImageEditWindowViewModel : INotifyPropertyChanged
  {
    public event PropertyChangedEventHandler PropertyChanged;
    private BitmapImage _image;

    public BitmapImage Image
    {
      get => _image;
      set
      {
        // Assigning the same instance again raises no notification.
        if (Equals(value, _image)) return;
        _image = value;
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
