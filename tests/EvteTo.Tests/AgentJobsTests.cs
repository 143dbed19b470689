/*
 * Integration tests that call the reboot and settings handlers while HubTestHost runs, and compare
 * the line it prints for each call, which shows the JSON that reached its pipes. The class fixture
 * starts the host once for all tests here, and each PrintedBy wraps exactly one call that sends
 * one message.
 */
using System;
using EvteTo.WUA.ComLibrary.Entities.Reboot;
using EvteTo.WUA.ComLibrary.Hub;
using EvteTo.WUA.ComLibrary.SystemReboot;
using Xunit;

namespace EvteTo.Tests
{
    public class AgentJobsTests : IClassFixture<HubTestHostFixture>
    {
        private readonly HubTestHostFixture host;
        private readonly IManageAppReboots reboots = new ManageAppRebootHandler();
        private readonly App[] apps =
        {
            new App { Guid = "6f1c2a9e-1b7d-4c3e-9a51-0d2f6b8e4c11", Name = "Notes", InstallStatus = 1 },
            new App { Guid = "0b8e3d1f-5a2c-4e7b-8c6d-9f1a2b3c4d5e", Name = "Mail", InstallStatus = 1 }
        };

        public AgentJobsTests(HubTestHostFixture host)
        {
            this.host = host;
        }

        [Fact]
        public void SettingsRequestReachesTheAgent()
        {
            IRequestSettings settings = new RequestSettingHandler();

            string printed = host.PrintedBy(() => Assert.True(settings.RequestSettings("{\"Setting\":\"Value\"}")));

            // The payload travels as a JSON string, which the host prints without quotes, so it
            // shows as the text that was passed in.
            Assert.Equal("settings: IpcTypes 44, RequestObject {\"Setting\":\"Value\"}", printed);
        }

        [Fact]
        public void RebootRequestsReachTheAgent()
        {
            ulong ahead = (ulong)DateTime.Now.AddHours(1).ToFileTime();

            string toReboot = host.PrintedBy(() => Assert.True(reboots.AppsRequireReboot(apps, 2, 0, 0, ahead)));
            // RebootNow with no apps is still sent; the test expects it to arrive with an empty
            // app list, an empty deadline and timeout 300, even though 0 was passed.
            string rebootNow = host.PrintedBy(() => Assert.True(reboots.AppsRequireReboot(null, 0, (uint)RebootControlFlags.RebootNow, 0, 0)));

            Assert.StartsWith($"reboot: AppsToReboot, apps: [{apps[0].Guid} Notes, {apps[1].Guid} Mail]", toReboot);
            // The call passed timeout 0, yet 300 is expected to arrive.
            Assert.EndsWith("timeout: 300", toReboot);
            Assert.Equal("reboot: RebootNow, apps: [], deadline: , timeout: 300", rebootNow);
            // A count of 0 with a non-empty array is refused without a printed line being awaited.
            Assert.False(reboots.AppsRequireReboot(apps, 0, 0, 300, ahead));
        }

        [Fact]
        public void OnlyValidInstalledAppsReachTheAgent()
        {
            App[] installed = { apps[0], new App { Guid = apps[1].Guid, Name = " " } };

            string printed = host.PrintedBy(() => reboots.AppsInstalledOnReboot(installed, 2));

            // The app whose name is a single space is dropped, and for this request type the
            // deadline and timeout arrive empty.
            Assert.Equal($"reboot: AppsInstalled, apps: [{apps[0].Guid} Notes], deadline: , timeout: ", printed);
        }

        [Fact]
        public void CancellationReachesTheAgent()
        {
            string printed = host.PrintedBy(() => Assert.True(reboots.CancelAppsReboot(apps, 2, 0)));

            Assert.StartsWith($"reboot: AppsUninstalled, apps: [{apps[0].Guid} Notes, {apps[1].Guid} Mail]", printed);
        }
    }
}
