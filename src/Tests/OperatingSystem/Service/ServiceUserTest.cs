/*
 * Checks which account a Windows service runs under and grades it: names containing SYSTEM are
 * Critical, Network Service passes, and anything else is Info. DoTestAsync gets the service object
 * from GetService, reads its user and state columns, and scores the user with DetermineSeverity.
 * It picks the recommendation text by the Release in TestParams.Version and by m_isMainService.
 * Subclasses only supply names through the constructors.
 */
using System.Collections.Generic;
using System.Management;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.OperatingSystem.Service
{
    class ServiceUserTest : ServiceTest
    {
        /// <summary>
        /// Set once in the constructor; it selects the longer recommendation text when the Release
        /// check passes.
        /// </summary>
        private readonly bool m_isMainService;
        /// <summary>
        /// Uses the service name as its own display name.
        /// </summary>
        public ServiceUserTest(ITestParams testParams, string serviceName) : this(testParams, serviceName, serviceName) { }
        public ServiceUserTest(ITestParams testParams, string serviceName, string displayServiceName, bool isMainService = false) : base(testParams, serviceName, displayServiceName) 
        {
            m_isMainService = isMainService;
        }

        protected override Category GetCategory()
        {
            return Category.ServerSettings;
        }

        public override string GetTestName()
        {
            return DisplayServiceName + " User Type Test";
        }

        protected override string GetDescription()
        {
            return "Checks the type of user this Command Centre Service is running as, i.e. Local System or Network Service. If the service is running as Local System, the test is flagged with Critical Severity. If the service is running as Network Service it is not flagged. Otherwise, it is flagged as Info Severity.";
        }

        /// <summary>
        /// Lists exactly the three values DetermineSeverity can return.
        /// </summary>
        protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
        {
            return new List<Severity> { Severity.None, Severity.Info, Severity.Critical };
        }

        protected override async Task<TestResult> DoTestAsync()
        {
            var flaggedItemCount = 0;
            var severity = Severity.None;
            ICollection<string> recommendations = new List<string>();
            IDictionary<string, object> summary = new Dictionary<string, object>();
            IDictionary<string, object> details = new Dictionary<string, object>();

            var service = await GetService();
            // Installed is always recorded; when the service is missing, the result keeps severity
            // None, zero flagged items and empty details.
            summary.Add("Installed", service!=null);
            
            if (service != null)
            {
                var serviceUserValue = service[ServiceUserColumn].ToString();
                var serviceStateValue = service[ServiceStateColumn].ToString();
                severity = DetermineSeverity(serviceUserValue);
                var recommendation = "In versions prior to vEL7.70 there is a risk that some features may not run properly if not run as Local System, therefore we recommend that you first upgrade to vEL7.70 or later, then the Command Centre upgrade will allow you to change the service accounts to Network Service.";
                // Below this Release value, the default text assigned above stays in place
                // whatever m_isMainService says.
                if (TestParams.Version.Release >= 770)
                {
                    if (m_isMainService)
                    {
                        recommendation = "Run service as Network Service where possible. " +
                                         "\r\nNote: Changing the service account will affect Cloud Connections, the Command Centre Mobile App, and integrated domain features such as scheduled report printing. Please contact your Zalmelin Channel Partner for help on how to manage this.";
                    }
                    else
                    {
                        recommendation = "Run service as Network Service where possible.";
                    }
                }

                // Network Service gives None, so no recommendation is added and the count stays
                // zero.
                if (severity > Severity.None)
                {
                    flaggedItemCount++;
                    recommendations.Add(recommendation);
                }
                
                details.Add("User", serviceUserValue);
                details.Add("State", serviceStateValue);
            }

            // The nested initializer calls Add on the existing Parameters collection rather than
            // assigning a new one.
            return new TestResult(flaggedItemCount, severity, recommendations, summary, details) {
                    Parameters = { { "Service Name", ServiceName } }
            };
        }

        private Severity DetermineSeverity(string user)
        {
            // Uppercasing and removing all whitespace make the checks below ignore case and
            // spacing, so "NT AUTHORITY\Network Service" becomes "NTAUTHORITY\NETWORKSERVICE",
            // which contains no SYSTEM and matches the second check.
            user = Regex.Replace(user.ToUpperInvariant(), @"\s+", string.Empty);
            // Checked first, so "LocalSystem", or any name containing both SYSTEM and
            // NETWORKSERVICE, is Critical; a name matching neither, such as a local user, falls
            // through to Info.
            if (user.Contains("SYSTEM"))
            {
                return Severity.Critical;
            }
            else if (user.Contains("NETWORKSERVICE"))
            {
                return Severity.None;
            }

            return Severity.Info;
        }
    }
}
