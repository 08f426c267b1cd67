// Stand-in for the PDSA library, which can't be had: PDSA.WPF's image button, written from the
// XAML and code of KidsSong and OnlineVideo.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace PDSA.WPF
{
    /// <summary>
    /// A button that shows the image at ImageUri and raises Click.
    /// </summary>
    public class PDSAucButtonImage : Button
    {
        public static readonly DependencyProperty ImageUriProperty = DependencyProperty.Register(
            "ImageUri", typeof(Uri), typeof(PDSAucButtonImage), new PropertyMetadata(null, OnImageUriChanged));

        public Uri ImageUri
        {
            get { return (Uri)GetValue(ImageUriProperty); }
            set { SetValue(ImageUriProperty, value); }
        }

        static void OnImageUriChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
                ((PDSAucButtonImage)d).Content = new Image { Source = new BitmapImage((Uri)e.NewValue) };
        }
    }
}
