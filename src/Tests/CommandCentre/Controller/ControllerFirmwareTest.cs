using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using System.Text;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Controller;
/// <summary>
/// Determines whether Controllers are running old firmware
/// </summary>
[TestID("44F6E5DD-182A-4364-B5C8-BC594A6C15B4")]
public class ControllerFirmwareTest : Test
{
    /// <summary>
    /// List of Controller packages with Cve's against them
    /// </summary>
    private readonly List<ControllerPackageVersion> CveResolvedControllerPackages = new()
    {
        //CVE-2023-24584 High Severity applied to all vulnerable versions
        new ControllerPackageVersion("vCR8.50.230201a", "CVE-2023-24584", Severity.High, true),
        new ControllerPackageVersion("vCR8.60.230201b", "CVE-2023-24584", Severity.High),
        new ControllerPackageVersion("vCR8.70.230201a", "CVE-2023-24584", Severity.High),
        new ControllerPackageVersion("vCR8.80.230201a", "CVE-2023-24584", Severity.High),

        //CVE-2023-22439 Medium Severity applied to all vulnerable versions
        new ControllerPackageVersion("vCR8.60.231116a", "CVE-2023-22439", Severity.Medium, true),
        new ControllerPackageVersion("vCR8.70.231204a", "CVE-2023-22439", Severity.Medium),
        new ControllerPackageVersion("vCR8.80.231204a", "CVE-2023-22439", Severity.Medium),
        new ControllerPackageVersion("vCR8.90.231204a", "CVE-2023-22439", Severity.Medium),

        //CVE-2023-24590 High Severity applied to all vulnerable versions
        new ControllerPackageVersion("vCR8.60.231116a", "CVE-2023-24590", Severity.High, true),

        //CVE-2023-41967 Low Severity applied to all vulnerable versions
        new ControllerPackageVersion("vCR8.70.231204a", "CVE-2023-41967", Severity.Low, true),

        //CVE-2023-6355 Medium Severity applied to all vulnerable versions
        new ControllerPackageVersion("vCR8.70.231204a", "CVE-2023-6355", Severity.Medium, true),
        new ControllerPackageVersion("vCR8.80.231204a", "CVE-2023-6355", Severity.Medium),
        new ControllerPackageVersion("vCR8.90.231204a", "CVE-2023-6355", Severity.Medium),
        new ControllerPackageVersion("vCR9.00.231204b", "CVE-2023-6355", Severity.Medium),

    };

    /// <summary>
    /// The first version Controller Packages were introduced, versions before this will be flagged as Medium Severity
    /// </summary>
    private static readonly CommandCentreVersion PRE_CONTROLLER_PACKAGE_VERSION = new CommandCentreVersion(810);

    /// <summary>
    /// The severity to set to all Controllers that are running firmware/software that doesn't have any Cves applied, but is running a version
    /// of Firmware lower the that of the Command Centre version
    /// </summary>
    private static readonly Severity OLD_VERSION_OF_CONTROLLER_FIRMWARE_SEVERITY = Severity.Medium;

    /// <summary>
    /// Constructor with injected test parameters
    /// </summary>
    /// <param name="testParams">The test parameters</param>
    public ControllerFirmwareTest(ITestParams testParams) : base(testParams)
    {
        // Compares releases only, so every 8.10 build takes the legacy firmware path in both the
        // query and the parser; with no installed version it is false.
        bertHasFirmwarePackages = TestParams.Version?.Release > PRE_CONTROLLER_PACKAGE_VERSION.Release;
    }

    /// <summary>
    /// Represents the firmware types used by Bert
    /// </summary>
    public enum BertFirwareType
    {
        /// <summary>
        /// Represents the versioning scheme of controller firmware packages
        /// </summary>
        ElmoPackage,

        /// <summary>
        /// Represents the versioning scheme of legacy controller firmware
        /// </summary>
        LegacyElmoFirmware
    }

    /// <summary>
    /// Determines whether the Bert has bert packages. True for versions after 8.10
    /// </summary>
    private bool bertHasFirmwarePackages = false;

    /// <inheritdoc/>
    protected override Category GetCategory()
        => Category.Configuration;

    /// <inheritdoc/>
    protected override string GetDescription()
    {
        // The text depends on the constructor's version check, so the description matches the
        // query path DoTestAsync will take.
        if(bertHasFirmwarePackages)
            return "Checks for Controllers running firmware versions with CVE's or behind that of the Command Centre version. If any are found, the test is flagged with the highest of the CVE severity or Medium Severity for old versions of firmware.";
        return "Checks for Controllers running firmware versions behind that of the Command Centre version. If any are found, the test is flagged with Medium Severity. No CVE's will be checked for this version of Command Centre, please upgrade to 8.20 or greater.";
    }
    /// <inheritdoc/>
    protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
        => new List<Severity>()
        {
            Severity.None,
            Severity.Low,
            Severity.Medium,
            Severity.High,
            Severity.Critical
        };

    /// <inheritdoc/>
    protected override async System.Threading.Tasks.Task<TestResult> DoTestAsync()
    {
        int flaggedItemCount = 0;
        Severity severity = Severity.None;
        ICollection<string> recommendations = new List<string>();
        IDictionary<string, object> summary = new Dictionary<string, object>();
        IDictionary<string, object> details = new Dictionary<string, object>();

        List<ControllerItem> Outcomes;
        // Both branches pass their rows through the same parser, which picks its parsing scheme
        // from the Command Centre version, not from this flag; the two checks must agree on the
        // same cut-off.
        if(bertHasFirmwarePackages)
        {
            Outcomes = await DatabaseHelper.ExecuteQueryAndProcess(@"SELECT ftz.FTItemID, ft.Name, ftz.FTZVersion
                    FROM InstalledFTZVersions ftz
                    INNER JOIN FTitem ft on ft.ID = ftz.FTItemID
                    WHERE FTZVersionKey = 'pkg:'
                    AND ft.DeletionTime IS NULL
                    AND ft.HomeServerID = 0"
            , (reader) => GetControllerItemResults(reader, CveResolvedControllerPackages, TestParams.Version), true);

            if(Outcomes.Any())
            {
                flaggedItemCount = Outcomes.Count;
                // The test severity is the highest of all flagged controllers, so a single High
                // CVE outweighs many Medium old-firmware findings.
                Outcomes.ForEach(x => severity = severity.Max(x.ControllerSeverity));
                recommendations.Add("Upgrade the affected controller's to a firmware version that has no vulnerabilities and at least the major/minor version of Command Centre");
                details.Add("Controllers using old application software", Outcomes);
            }
        }
        else
        {
            Outcomes = await DatabaseHelper.ExecuteQueryAndProcess(@"SELECT ft.ID, ft.Name, fds.Version
                    FROM FieldDeviceSoftware fds
                    INNER JOIN FTitem ft ON ft.ID = fds.FieldDeviceID
                    WHERE ft.TypeID = 117 --ftitGrover
                    AND fds.SoftwareType = 0 --(ftfiDeviceSoftware1 - ftfiDeviceSoftware1)
                    AND ft.DeletionTime IS NULL
                    AND ft.HomeServerID = 0"
            , (reader) => GetControllerItemResults(reader, CveResolvedControllerPackages, TestParams.Version), true);

            if(Outcomes.Any())
            {
                flaggedItemCount = Outcomes.Count;
                // Legacy firmware is never checked for CVEs, so every flagged controller on this
                // path carries the same fixed severity.
                severity = OLD_VERSION_OF_CONTROLLER_FIRMWARE_SEVERITY;
                recommendations.Add("Upgrade the affected controller's to a firmware version that has no vulnerabilities and at least the major/minor version of Command Centre");
                details.Add("Controllers using old application software", Outcomes);
            }
        }

        // The summary entry is added even when nothing is flagged, so reports always show a count,
        // zero included.
        summary.Add("Number of Controllers with CVE's against the firmware or using old application software", flaggedItemCount);
        return new(flaggedItemCount, severity, recommendations, summary, details);
    }

    /// <summary>
    /// This method determines whether a controller is flagged and what the software version of the Controller is if it is flagged
    /// </summary>
    /// <param name="controllerSoftwareDataReader">A Query that fetches Controller information</param>
    /// <param name="ccVersion">Command Centre's Version</param>
    public static async System.Threading.Tasks.Task<List<ControllerItem>> GetControllerItemResults(DbDataReader controllerSoftwareDataReader, List<ControllerPackageVersion> CveResolvedControllerPackages, CommandCentreVersion ccVersion)
    {
        var affectedSoftwareControllers = new List<ControllerItem>();
        // With no rows, an empty list is returned and the caller reports Severity.None.
        if(controllerSoftwareDataReader.HasRows)
        {
            while(await controllerSoftwareDataReader.ReadAsync())
            {
                var ControllerID = (int)controllerSoftwareDataReader[0];
                var ControllerName = (string)controllerSoftwareDataReader[1];
                // A NULL version becomes empty and the row is skipped, so controllers with no
                // recorded version are never flagged.
                var ControllerVersion = controllerSoftwareDataReader.IsDBNull(2) ? string.Empty : (string)controllerSoftwareDataReader[2];
                if(ControllerVersion != string.Empty)
                {
                    ControllerVersionBase controllerVersion;

                    if(ccVersion > PRE_CONTROLLER_PACKAGE_VERSION)
                    {
                        controllerVersion = new ControllerPackageVersion(ControllerVersion);
                        //Get a list of all Cve's that have this version of Controller and are flagged against this version of Command Centre
                        var Cves = CveResolvedControllerPackages.Where(referenceController => controllerVersion.Release == referenceController.Release && controllerVersion < referenceController || referenceController.AffectsAllPreviousVersions && controllerVersion < referenceController);
                        var ControllerFlagged = false;
                        if(Cves.Any())
                        {
                            var CveNames = new StringBuilder();

                            // Where several CVEs match, the controller takes the highest severity
                            // among them and lists every CVE name, comma-separated.
                            var maxSeverity = Severity.None;
                            foreach(var CVE in Cves)
                            {
                                if(CveNames.Length == 0)
                                    CveNames.Append(CVE.RelatedCVE);
                                else
                                    CveNames.Append(", " + CVE.RelatedCVE);
                                maxSeverity = maxSeverity.Max(CVE.CveSeverity);
                            }
                            affectedSoftwareControllers.Add(new ControllerItem(ControllerID, ControllerName, controllerVersion.ToString(), CveNames.ToString(), maxSeverity, BertFirwareType.ElmoPackage));
                            ControllerFlagged = true;
                        }

                        // A controller already flagged for CVEs is found again in the list so that
                        // the release check below updates that entry rather than adding a
                        // duplicate.
                        var ControllerItem = ControllerFlagged ? affectedSoftwareControllers.Where(x => x.Id == ControllerID && x.Name == ControllerName).FirstOrDefault() : new ControllerItem(ControllerID, ControllerName, ControllerVersion, "", OLD_VERSION_OF_CONTROLLER_FIRMWARE_SEVERITY, BertFirwareType.ElmoPackage);
                        //Checking for Controllers running a release lower than that of Command Centre
                        if(ControllerItem.SoftwareVersion == null || (ControllerItem.SoftwareVersion.Release < ccVersion.Release))
                        {
                            if(ControllerFlagged)
                            {
                                // The setter only raises severity, so this leaves a High CVE
                                // finding at High and lifts only a Low one to Medium.
                                ControllerItem.ControllerSeverity = OLD_VERSION_OF_CONTROLLER_FIRMWARE_SEVERITY;
                            }
                            if(!ControllerFlagged)
                            {
                                affectedSoftwareControllers.Add(ControllerItem);
                            }

                        }
                    }
                    else
                    {
                        // Legacy firmware is flagged only by release comparison, with a fixed
                        // Medium severity and no CVE names.
                        var ControllerItem = new ControllerItem(ControllerID, ControllerName, ControllerVersion, "", Severity.Medium, BertFirwareType.LegacyElmoFirmware);
                        //Checking for Controllers running a release lower than that of Command Centre
                        if(ControllerItem.SoftwareVersion == null || (ControllerItem.SoftwareVersion.Release < ccVersion.Release))
                        {
                            affectedSoftwareControllers.Add(ControllerItem);
                        }
                    }
                }
            }
        }
        return affectedSoftwareControllers;
    }
    ///<summary>
    /// A simple container that holds if an Controller has a CVE(s) that makes it vulnerable or if that Controller's software version is lower than the Command Centre version
    /// </summary>
    public class ControllerItem : Item
    {
        /// <summary>
        /// The version of the Bert software the Bert is running
        /// </summary>
        [JsonIgnore]
        public CommandCentreVersion SoftwareVersion { get; set; }
        /// <summary>
        /// The version of the controller used in the report
        /// </summary>
        [JsonProperty(PropertyName = "Software Version")]
        public string Version;
        /// <summary>
        /// The CVE's for this Controller if any
        /// </summary>
        [JsonProperty(PropertyName = "Controller CVEs against this version")]
        public string RelatedCVEs;

        [JsonIgnore]
        private Severity m_severity;

        /// <summary>
        /// Returns/Sets the Maximum Value of Result Severty and the set Severity value 
        /// </summary>
        public Severity ControllerSeverity
        {
            get
            {
                return m_severity;
            }
            set
            {
                // Severity can only rise: assigning a lower value than the current one leaves it
                // unchanged.
                m_severity = m_severity.Max(value);
            }
        }


        /// <summary>
        /// A constructor that takes a Controller name and version and determines whether Controller is vulnerable due to an inbuilt CVE or iff the controller is running 
        /// software lower than the Command Centre.
        /// </summary>
        /// <param name="name">The Controller's name</param>
        /// <param name="id">The Controller's FTitem ID</param>
        /// <param name="version">Bert's software version</param>
        /// <param name="relatedCVEs">The Cve(s) related to the Controller's firmware version, if any</param>
        /// <param name="resultSeverity">The result severity of the Controller matching the CVE</param>
        /// <param name="type">The version of the Controller's software to be used on parsing</param>
        public ControllerItem(int id, string name, string version, string relatedCVEs, Severity resultSeverity = Severity.Medium, BertFirwareType type = BertFirwareType.ElmoPackage) : base(id, name)
        {
            Version = version;
            RelatedCVEs = relatedCVEs;
            ControllerSeverity = resultSeverity;
            if(!string.IsNullOrEmpty(version))
            {
                if(type == BertFirwareType.ElmoPackage)
                {
                    // For packages, Trim only strips 'b' from the two ends of the string, so a
                    // trailing letter suffix is dropped before parsing.
                    SoftwareVersion = new CommandCentreVersion(version.Trim('b'));
                }
                else
                {
                    // Legacy firmware uses 'b' as a separator, so it is turned into '.' to give a
                    // dotted version string.
                    SoftwareVersion = new CommandCentreVersion(version.Replace('b', '.'));
                }
            }
        }
    }
}
