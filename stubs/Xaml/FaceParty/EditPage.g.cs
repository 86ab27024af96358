// Stand-in for what the phone's XAML compiler generates from EditPage.xaml; keep it in step with that file.
using System.Windows.Controls;
using System.Windows.Media;

namespace FaceParty
{
    public partial class EditPage
    {
        internal Grid LayoutRoot;
        internal Image PhotoImage;
        internal Canvas FaceCanvas;
        internal TextBlock StateText;

        public void InitializeComponent()
        {
            LayoutRoot = new Grid();
            PhotoImage = new Image { Width = 480, Height = 696, Stretch = Stretch.Uniform };
            FaceCanvas = new Canvas { Width = 480, Height = 696 };
            StateText = new TextBlock();
        }
    }
}
