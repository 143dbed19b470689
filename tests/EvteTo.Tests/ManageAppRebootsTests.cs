/*
 * Checks that reboot and cancellation requests the handler cannot honour return false and leave
 * their reason in the text ComExecution.log gains during the call.
 */
using System;
using EvteTo.WUA.ComLibrary.SystemReboot;
using Xunit;

namespace EvteTo.Tests
{
    public class ManageAppRebootsTests
    {
        private static readonly App[] Apps = { new App { Guid = "6f1c2a9e-1b7d-4c3e-9a51-0d2f6b8e4c11", Name = "Notes", InstallStatus = 1 } };

        [Fact]
        public void RebootRequestsThatCannotBeHonouredAreRefused()
        {
            IManageAppReboots reboots = new ManageAppRebootHandler();
            // These two file times lie an hour before and an hour after now, and only the earlier
            // one is expected to be refused for its deadline.
            ulong passed = (ulong)DateTime.Now.AddHours(-1).ToFileTime();
            ulong ahead = (ulong)DateTime.Now.AddHours(1).ToFileTime();
            // The expected log message shows that a name made of one space counts as empty.
            App[] blankName = { new App { Guid = Apps[0].Guid, Name = " " } };

            string logged = ComLog.During(() =>
            {
                Assert.False(reboots.AppsRequireReboot(Apps, 1, 0, 300, passed));
                Assert.False(reboots.AppsRequireReboot(blankName, 1, 0, 300, ahead));
            });

            Assert.Contains("is passed, not accepting the reboot request", logged);
            Assert.Contains("App name or guid is empty", logged);
        }

        [Fact]
        public void CancellationWithBlankAppNameIsRefused()
        {
            IManageAppReboots reboots = new ManageAppRebootHandler();
            // A single app with an empty name among valid ones is enough to refuse the whole
            // cancellation.
            App[] apps = { Apps[0], new App { Guid = "0b8e3d1f-5a2c-4e7b-8c6d-9f1a2b3c4d5e", Name = "" } };

            string logged = ComLog.During(() => Assert.False(reboots.CancelAppsReboot(apps, 2, 0)));

            Assert.Contains("App name or guid is empty", logged);
        }
    }
}
