// Stand-in for what the phone's XAML compiler generates from App.xaml; keep it in step with that file.
namespace ARDemo2
{
    using Microsoft.Phone.Shell;

    public partial class App
    {
        public void InitializeComponent()
        {
            var service = new PhoneApplicationService();
            service.Launching += Application_Launching;
            service.Closing += Application_Closing;
            service.Activated += Application_Activated;
            service.Deactivated += Application_Deactivated;
            ApplicationLifetimeObjects.Add(service);
        }
    }
}
