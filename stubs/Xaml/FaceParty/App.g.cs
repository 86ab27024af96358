// Stand-in for what the phone's XAML compiler generates from App.xaml; keep it in step with that file.
using FaceParty.Localization;
using Microsoft.Phone.Shell;

namespace FaceParty
{
    public partial class App
    {
        public void InitializeComponent()
        {
            Resources.Add("LocalizedStrings", new LocalizedStrings());
            var service = new PhoneApplicationService();
            service.Launching += Application_Launching;
            service.Closing += Application_Closing;
            service.Activated += Application_Activated;
            service.Deactivated += Application_Deactivated;
            ApplicationLifetimeObjects.Add(service);
        }
    }
}
