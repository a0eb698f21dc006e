/*
 * Captures run metadata for a results file: the tool version, the installed CommandCentreVersion,
 * the site serial number, the running profiles and the file time. The slow lookups run once per
 * process in a static task started at type initialization. GetSettings waits for that task and
 * copies the cached values into each new instance.
 */
using Zalmelin.Security.SecurityHealthCheck.Tests;
using Zalmelin.Security.SecurityHealthCheck.Utils;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace Zalmelin.Security.SecurityHealthCheck.Results
{
    public class Settings : IJsonSerializable
    {
        private static readonly Task s_initializeTask = InitializeAsync();

        private static string s_shcVersion;

        private static string s_commandCentreVersion;

        private static string s_siteSerialNumber;

        public DateTimeOffset FileTime { get; set; } = DateTimeOffset.Now;

        private Settings() { }
        public static Settings GetSettings()
        {
            var settings = new Settings();
            // While the task is still running, a nested dispatcher frame keeps the calling
            // thread's message loop pumping until the continuation ends the frame; Wait then
            // rethrows any failure of the task.
            if (!s_initializeTask.IsCompleted)
            {
                var nestedFrame = new DispatcherFrame();
                s_initializeTask.ContinueWith(_ => nestedFrame.Continue = false);
                Dispatcher.PushFrame(nestedFrame);
                s_initializeTask.Wait();
            }

            settings.SHCVersion = s_shcVersion;
            settings.CommandCentreVersion = s_commandCentreVersion;
            settings.SiteSerialNumber = s_siteSerialNumber;
            // Joins the profile descriptions, for example "Aacs 1.3, CAPSS".
            settings.RunningProfiles = string.Join(", ", TestSetCreator.RunningProfiles.Select(p => p.Description()));

            return settings;
        }

        /// <summary>
        /// The site serial is queried only when a CommandCentreVersion was found; otherwise it
        /// stays null.
        /// </summary>
        private static async Task InitializeAsync()
        {
            // SHC version
            s_shcVersion = Assembly.GetEntryAssembly().GetName().Version.VersionString();

            // CC Version
            s_commandCentreVersion = Utils.CommandCentreVersion.InstalledVersion()?.ToString();

            // SiteSerialNumber
            if (!string.IsNullOrEmpty(s_commandCentreVersion))
                s_siteSerialNumber = Convert.ToString(await DatabaseHelper.ExecuteScalar("SELECT SiteSerialNumber FROM SingleValues"));
        }

        // IJsonSerializable interface implementation.
        public string ToJson(bool formatting = true)
        {
            return JsonConvert.SerializeObject(this, formatting ? Formatting.Indented : Formatting.None);
        }

        // Snapshot details
        public Guid FileID { get; set; }
        public string SHCVersion { get; set; }
        public string CommandCentreVersion { get; set; }
        public string SiteSerialNumber { get; set; }
        public string RunningProfiles { get; set; }
    }
}
