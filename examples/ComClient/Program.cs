/*
 * Calls each of the library's two COM interfaces once with sample data and prints what comes back:
 * a settings request, then a reboot request, an installed-on-reboot notice and a cancellation for
 * the same two apps, each passing the array's length as the count.
 */
using System;
using EvteTo.WUA.ComLibrary.Hub;
using EvteTo.WUA.ComLibrary.SystemReboot;

namespace EvteTo.Examples.ComClient
{
    /// <summary>
    /// Plays a COM client's part: creates the library's COM classes and calls them through their
    /// COM interfaces.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            IRequestSettings settings = new RequestSettingHandler();
            IManageAppReboots reboots = new ManageAppRebootHandler();
            App[] apps =
            {
                new App { Guid = "6f1c2a9e-1b7d-4c3e-9a51-0d2f6b8e4c11", Name = "Notes", InstallStatus = 1 },
                new App { Guid = "0b8e3d1f-5a2c-4e7b-8c6d-9f1a2b3c4d5e", Name = "Mail", InstallStatus = 1 }
            };
            // ToFileTime gives a Windows file time, and the tests expect a deadline that has
            // already passed to be refused, so this one is set an hour ahead.
            ulong deadline = (ulong)DateTime.Now.AddHours(1).ToFileTime();

            Console.WriteLine("RequestSettings: " + settings.RequestSettings("{\"CommunicationSetting\":\"Default\"}"));
            Console.WriteLine("AppsRequireReboot: " + reboots.AppsRequireReboot(apps, (uint)apps.Length, 0, 300, deadline));
            reboots.AppsInstalledOnReboot(apps, (uint)apps.Length);
            Console.WriteLine("AppsInstalledOnReboot: sent");
            Console.WriteLine("CancelAppsReboot: " + reboots.CancelAppsReboot(apps, (uint)apps.Length, 0));
        }
    }
}
