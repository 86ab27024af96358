// Stand-in for what the phone's XAML compiler generates from MainPage.xaml; keep it in step with that file.
namespace ARDemo2
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    public partial class MainPage
    {
        internal Grid LayoutRoot;
        internal Canvas viewfinderCanvas;
        internal VideoBrush viewfinderBrush;
        internal Image Img;

        public void InitializeComponent()
        {
            LayoutRoot = new Grid();
            viewfinderCanvas = new Canvas();
            viewfinderBrush = new VideoBrush();
            Img = new Image { Width = 500, Height = 500, Visibility = Visibility.Collapsed };
            Img.Source = new BitmapImage(new Uri("data/Placeholder.png", UriKind.Relative));
        }
    }
}
