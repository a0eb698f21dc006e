using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Management;
using System.Threading.Tasks;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.OperatingSystem.Service
{
    /// <summary>
    /// Top level <see cref="CveTest"/> class to use for security tests on OS services
    /// </summary>
    public abstract class ServiceTest : Test
    {
        /// <summary>
        /// Name of the column storing the service name
        /// </summary>
        protected string ServiceNameColumn { get { return "Name"; } }
        /// <summary>
        /// Name of column storing the service user
        /// </summary>
        protected string ServiceUserColumn { get { return "StartName"; } }
        /// <summary>
        /// Name of the column storing the service state
        /// </summary>
        protected string ServiceStateColumn { get { return "State"; } }

        /// <summary>
        /// Name of the target service
        /// </summary>
        protected string ServiceName { get; }
        /// <summary>
        /// Display name of the target service (if applicable)
        /// </summary>
        protected string DisplayServiceName { get; }

        /// <summary>
        /// Constructor of the class
        /// </summary>
        /// <param name="testParams"></param>
        /// <param name="serviceName">The name of the target service</param>
        /// <param name="displayServiceName">The display name of the target service (if applicable)</param>
        /// <exception cref="ArgumentException"><paramref name="serviceName"/> must have a valid value</exception>
        protected ServiceTest(ITestParams testParams, string serviceName, string displayServiceName)
            : base(testParams)
        {
            if (string.IsNullOrEmpty(serviceName))
            {
                // The service name is part of the WMI query, so it cannot be empty.
                throw new ArgumentException("Service Name cannot be null or empty");
            }

            // Display name missing, assume service name is what we should use
            if (string.IsNullOrEmpty(displayServiceName))
            {
                // With no display name given, the service name is used for display too. The later
                // block only overwrites this when a display name was supplied.
                DisplayServiceName = serviceName;
            }

            ServiceName = serviceName;
            if (!string.IsNullOrEmpty(displayServiceName))
            {
                DisplayServiceName = displayServiceName;
            }
        }

        /// <summary>
        /// Return the service matching the given service
        /// </summary>
        /// <returns>The <see cref="ManagementObject"/> matching the service for this instance</returns>
        /// <exception cref="Base.TestException">Thrown if more than one service matched the input service name</exception>
        protected Task<ManagementObject> GetService()
        {
            return Task.Run(() =>
            {
                // Backslashes are escaped first, then quotes, inside the WQL string literal. If
                // the order were reversed, the backslash added before each quote would be doubled.
                // For example, a'b becomes a\'b.
                string escapedServiceName = ServiceName.Replace("\\", "\\\\").Replace("'", "\\'");
                SelectQuery query = new SelectQuery
                {
                    QueryString = $"SELECT * FROM Win32_Service WHERE {ServiceNameColumn} = '{escapedServiceName}'"
                };
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(query))
                {
                    using (var currentService = searcher.Get())
                    {
                        if (currentService == null || currentService.Count == 0)
                        {
                            // Resolves to null when the service is not installed. Callers must
                            // handle a null ManagementObject.
                            return Task.FromResult<ManagementObject>(null);
                        }
                        if (currentService.Count > 1)
                        {
                            // A name should match exactly one service. More than one match is
                            // treated as an error, not resolved by choosing one.
                            throw new TestException(string.Format("Several services retrieved matching {0}", ServiceName));
                        }

                        // The result is wrapped in Task.FromResult, so this Task.Run yields a
                        // nested task that Task.Run unwraps. The object is taken before its
                        // collection is disposed.
                        return Task.FromResult(currentService.OfType<ManagementObject>().First());
                    }
                }
            });
        }

        /// <summary>
        /// Gets Service Details from <see cref="ManagementObject"/>
        /// </summary>
        /// <param name="service">A <see cref="ManagementObject"/> representing the service you want details of</param>
        /// <returns>A <see cref="ServiceDetails"/> object containing important service information</returns>
        protected ServiceDetails GetServiceDetails(ManagementObject service)
        {

            string name = string.Empty;
            string user = string.Empty;
            string state = string.Empty;
            // A null service gives details with empty strings and never throws. A service that
            // exists but has a null StartName would throw on ToString.
            if (service != null)
            {
                name = service[ServiceNameColumn].ToString();
                user = service[ServiceUserColumn].ToString();
                state = service[ServiceStateColumn].ToString();
            }

            return new ServiceDetails(name, user, state);
        }

        /// <summary>
        /// Service Details class, shorthand for constant retrieval of service details
        /// </summary>
        public class ServiceDetails
        {
            /// <summary>
            /// Name of the service
            /// </summary>
            [JsonProperty(PropertyName = "Service Name")]
            public string Name { get; }
            /// <summary>
            /// User running the service
            /// </summary>
            [JsonProperty(PropertyName = "Service User")]
            public string User { get; }
            /// <summary>
            /// State of the service (Started, Stopped, Paused etc)
            /// </summary>
            [JsonProperty(PropertyName = "Service State")]
            public string State { get; }

            /// <summary>
            /// Constructor of the class
            /// </summary>
            /// <param name="name">Name of the service</param>
            /// <param name="user">Service user doing the running</param>
            /// <param name="state">State / status of the service</param>
            public ServiceDetails(string name, string user, string state)
            {
                Name = name;
                User = user;
                State = state;
            }
        }
    }
}
