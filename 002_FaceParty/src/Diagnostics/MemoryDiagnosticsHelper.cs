using System;
using System.Diagnostics;
using System.Windows.Threading;
using Microsoft.Phone.Info;

namespace FaceParty.Diagnostics
{
    /// <summary>
    /// Samples the app's memory use every few seconds and reports it to the debug output.
    /// </summary>
    public static class MemoryDiagnosticsHelper
    {
        private static DispatcherTimer timer;

        /// <param name="forceGc">Collects garbage before each sample, so that it shows the memory
        /// still in use.</param>
        public static void Start(bool forceGc)
        {
            // One sampler for the process, however often the app starts.
            if (timer != null)
                return;

            timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromSeconds(2);
            timer.Tick += (sender, e) =>
            {
                if (forceGc)
                    GC.Collect();
                Debug.WriteLine("Memory: " + DeviceStatus.ApplicationCurrentMemoryUsage + " bytes");
            };
            timer.Start();
        }
    }
}
