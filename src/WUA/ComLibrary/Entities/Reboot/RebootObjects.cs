/*
 * Payload types for reboot IPC messages. SystemRebootInput carries the request kind, the app list,
 * and a deadline and timeout held as strings that are empty when absent.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace EvteTo.WUA.ComLibrary.Entities.Reboot
{
    [ComVisible(visibility: false)]
    public enum RebootRequestType
    {
        AppsToReboot = 0,
        AppsInstalled = 1,
        AppsUninstalled = 2,
        RebootNow = 3
    }

    [ComVisible(visibility: false)]
    public enum RebootControlFlags
    {
        /// <summary>
        /// TranslateAppRebootData compares the whole flags value against this one, so a value with
        /// other bits also set does not match.
        /// </summary>
        RebootNow = 2
    }

    [ComVisible(visibility: false)]
    public class RebootAppDetails
    {
        public string Guid { get; set; }

        public string Name { get; set; }

        public uint? InstallStatus { get; set; }
    }

    [ComVisible(visibility: false)]
    public class SystemRebootInput
    {
        public RebootRequestType RebootRequestType { get; set; }

        public List<RebootAppDetails> Apps { get; set; }

        public string Deadline { get; set; }

        public string Timeout { get; set; }
    }
}
