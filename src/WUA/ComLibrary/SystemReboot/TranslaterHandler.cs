/*
 * Turns reboot-related app lists, arriving as COM-marshalled App arrays, into RebootAppDetails
 * lists and forwards them to a local named-pipe service. Each public method validates its entries
 * and then calls SendAppRebootInfo. That method checks that the agent or test host is running,
 * wraps a SystemRebootInput in an IpcEntity tagged ManageAppRebootData, serializes it to JSON and
 * sends it Base64-encoded over the pipe. Only a "Success" reply counts as true. Every method
 * creates its own ComLogger and keeps no state between calls, and exceptions are logged and
 * swallowed rather than thrown to the COM caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Web.Script.Serialization;
using EvteTo.Hub.Common;
using EvteTo.WUA.ComLibrary.ComLogs;
using EvteTo.WUA.ComLibrary.Entities.Ipc;
using EvteTo.WUA.ComLibrary.Entities.Reboot;

namespace EvteTo.WUA.ComLibrary.SystemReboot
{
    [ComVisible(visibility: false)]
    public class TranslaterHandler : ITranslateRebootData
    {

        public bool TranslateAppRebootData(App[] appsToReboot, uint? count, uint? flags, uint? timeout, ulong? deadline)
        {
            var logger = new ComLogger();
            logger.Log(LogLevel.Information, $"Request received for rebooting the apps. count: {count ?? 0}, flags: {flags ?? 0}, timeout: {timeout ?? 0}, deadline: {deadline ?? 0}");

            try
            {
                // timeout is unsigned, so this test only catches null or zero. Either one becomes
                // 300 before any later branch uses it.
                if (timeout == null || timeout <= 0)
                {
                    logger.Log(LogLevel.Debug, "Timeout for reboot is not defined. Setting it to default.");

                    timeout = 300;
                }

                // Flags are compared as a whole value, so only exactly 2 triggers an immediate
                // reboot. That path skips the deadline and app checks and sends no apps.
                if (flags != null && ((RebootControlFlags)flags).Equals(RebootControlFlags.RebootNow))
                {
                    logger.Log(LogLevel.Information, "Force reboot is requested by admin. Restarting the device immediately");

                    return SendAppRebootInfo(RebootRequestType.RebootNow, null, null, timeout);
                }

                if (deadline != null)
                {
                    // deadline is a Windows FILETIME count of 100-nanosecond intervals.
                    // FromFileTime converts it to local time so it can be compared with
                    // DateTime.Now, and an out-of-range value throws into the catch below.
                    var deadlineDate = DateTime.FromFileTime((long)deadline);
                    if (deadlineDate < DateTime.Now)
                    {
                        logger.Log(LogLevel.Debug, $"Requested Deadline date {deadlineDate} is passed, not accepting the reboot request.");
                        return false;
                    }

                    logger.Log(LogLevel.Information, $"Deadline for reboot requested is {deadlineDate}.");

                    var apps = new List<RebootAppDetails>();
                    // count is a nullable uint. Null makes the comparison false, so no apps are
                    // read. A count larger than the array throws IndexOutOfRangeException, which
                    // the catch turns into false.
                    for (int i = 0; i < count; i++)
                    {
                        var app = new RebootAppDetails();
                        // One app with a blank Guid or Name rejects the whole request, whereas the
                        // install-alert path only skips that app.
                        if (!string.IsNullOrWhiteSpace(appsToReboot[i].Guid) && !string.IsNullOrWhiteSpace(appsToReboot[i].Name))
                        {
                            logger.Log(LogLevel.Debug, "App guid : " + appsToReboot[i].Guid + ", App Name : " + appsToReboot[i].Name);
                            app.Guid = appsToReboot[i].Guid;
                            app.Name = appsToReboot[i].Name;
                            app.InstallStatus = appsToReboot[i].InstallStatus;
                            apps.Add(app);
                        }
                        else
                        {
                            logger.Log(LogLevel.Error, "App name or guid is empty cannot process reboot request.");
                            return false;
                        }
                    }

                    // An empty list, from a count of 0 or null, returns false without contacting
                    // the pipe service. For example, a future deadline with count 0 gives false.
                    return apps != null && apps.Any() && SendAppRebootInfo(RebootRequestType.AppsToReboot, apps, deadlineDate, timeout);
                }

                // Reached only when neither the force-reboot flag nor a deadline was given.
                logger.Log(LogLevel.Error, "Deadline is empty cannot process reboot request.");
            }
            catch (Exception ex)
            {
                logger.Log(LogLevel.Error, $"Can't process reboot request. Reason : {ex}");
            }

            return false;
        }

        /// <summary>
        /// Collects installed apps, skipping blank entries instead of failing, and sends the
        /// resulting list even when it is empty. The send result and any exception are dropped,
        /// since the method returns nothing.
        /// </summary>
        public void TranslateAppInstallationData(App[] appsInstalled, uint? count)
        {
            var logger = new ComLogger();
            var apps = new List<RebootAppDetails>();

            logger.Log(LogLevel.Information, "App installation alert request received.");

            try
            {
                for (int i = 0; i < count; i++)
                {
                    var app = new RebootAppDetails();
                    if (!string.IsNullOrWhiteSpace(appsInstalled[i].Guid) && !string.IsNullOrWhiteSpace(appsInstalled[i].Name))
                    {
                        logger.Log(LogLevel.Debug, "App guid : " + appsInstalled[i].Guid + ", App Name : " + appsInstalled[i].Name);
                        app.Guid = appsInstalled[i].Guid;
                        app.Name = appsInstalled[i].Name;
                        app.InstallStatus = appsInstalled[i].InstallStatus;
                        apps.Add(app);
                    }
                    else
                    {
                        logger.Log(LogLevel.Error, "App name or guid is empty cannot process reboot request.");
                    }
                }

                SendAppRebootInfo(RebootRequestType.AppsInstalled, apps, null, null);
            }
            catch (Exception ex)
            {
                logger.Log(LogLevel.Error, $"Can't process reboot complete request. Reason : {ex}");
            }
        }

        /// <summary>
        /// Any blank entry aborts the cancellation. An empty list, from count 0 or null, is still
        /// sent, which the reboot path does not do.
        /// </summary>
        public bool TranslateAppInstallCancellationData(App[] appsCancelled, uint? count)
        {
            var logger = new ComLogger();
            logger.Log(LogLevel.Information, "Request received for cancelling the reboot of the apps.");

            try
            {
                var apps = new List<RebootAppDetails>();

                for (int i = 0; i < count; i++)
                {
                    var app = new RebootAppDetails();
                    if (!string.IsNullOrWhiteSpace(appsCancelled[i].Guid) && !string.IsNullOrWhiteSpace(appsCancelled[i].Name))
                    {
                        logger.Log(LogLevel.Debug, "App guid : " + appsCancelled[i].Guid + ", App Name : " + appsCancelled[i].Name);
                        app.Guid = appsCancelled[i].Guid;
                        app.Name = appsCancelled[i].Name;
                        app.InstallStatus = appsCancelled[i].InstallStatus;
                        apps.Add(app);
                    }
                    else
                    {
                        logger.Log(LogLevel.Error, "App name or guid is empty cannot process reboot request.");
                        return false;
                    }
                }

                return SendAppRebootInfo(RebootRequestType.AppsUninstalled, apps, null, null);
            }
            catch (Exception ex)
            {
                logger.Log(LogLevel.Error, $"Can't process reboot cancellation request. Reason : {ex}");
            }

            return false;
        }

        /// <summary>
        /// Returns true only when the pipe round trip completes and the service answers "Success".
        /// An agent that is not running, a connect timeout, an unexpected reply or any exception
        /// all give false.
        /// </summary>
        private bool SendAppRebootInfo(RebootRequestType rebootRequestType, List<RebootAppDetails> apps, DateTime? deadline, uint? timeout)
        {
            var logger = new ComLogger();

            try
            {
                // Either the test host or the agent being up is enough to attempt the send.
                if (!ClientSetupHelpers.IsHubTestHostRunning(logger)
                    && !ClientSetupHelpers.IsAgentRunning(logger))
                {
                    logger.Log(LogLevel.Information, "AgentService not running. Unable to send reboot notification.");
                    return false;
                }

                // An absent deadline or timeout becomes an empty string. A present deadline is
                // written with DateTime.ToString, so its text follows the current culture's
                // format, and a timeout of 300 becomes "300".
                var inputData = new SystemRebootInput()
                {
                    RebootRequestType = rebootRequestType,
                    Apps = apps,
                    Deadline = !deadline.HasValue
                            ? string.Empty
                            : deadline.ToString(),
                    Timeout = !timeout.HasValue
                            ? string.Empty
                            : timeout.ToString()
                };

                var ipcRequest = new IpcEntity<IpcTypes>()
                {
                    IpcTypes = IpcTypes.ManageAppRebootData,
                    RequestObject = inputData
                };

                var serializer = new JavaScriptSerializer();
                // The whole IpcEntity, with its tag and nested SystemRebootInput, is what goes
                // over the pipe. The debug log below serializes only the inner input.
                var inputJson = serializer.Serialize(ipcRequest);

                logger.Log(LogLevel.Debug, $"Creating pipe to send reboot request: {rebootRequestType}, json: {serializer.Serialize(inputData)}");

                // Connects to a pipe on the local machine (".") at the anonymous impersonation
                // level, so the server cannot identify or impersonate this caller.
                using (var pipeClient = new System.IO.Pipes.NamedPipeClientStream(".",
                        "d53f5389-95e0-4ebf-ab09-a0d0228d227b",
                        System.IO.Pipes.PipeDirection.InOut,
                        System.IO.Pipes.PipeOptions.None,
                        System.Security.Principal.TokenImpersonationLevel.Anonymous))
                {
                    // If no server accepts within the limit, Connect throws TimeoutException,
                    // which the catch logs and maps to false.
                    pipeClient.Connect(30 * 1000); // Connect with 30 seconds timeout
                    using (var ss = new StreamString(pipeClient))
                    {
                        logger.Log(LogLevel.Debug, $"Sending reboot data to pipe for request : {rebootRequestType}, json: {inputJson}");

                        // The JSON is sent Base64-encoded. The reply is expected in the same
                        // encoding and is decoded before being deserialized as an IpcResponse.
                        ss.WriteString(StreamString.Base64Encode(inputJson));

                        string responseObj = ss.ReadString();
                        string response = serializer.Deserialize<IpcResponse>(StreamString.Base64Decode(responseObj))?.Response.ToString();

                        // The comparison is exact and case-sensitive, so "success" or any other
                        // text falls through to false.
                        if (response != null && response.Equals("Success"))
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Log(LogLevel.Error, $"Can't process reboot request.Error occur while sending through pipe. Reason : {ex}");
            }

            return false;
        }
    }
}
