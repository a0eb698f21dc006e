/*
 * Checks whether the machine's NetBIOS name, read from Environment.MachineName, contains any entry
 * of a fixed list, ignoring case. A match fails with Medium severity and adds an action item. The
 * public data holds only the boolean result. The private data holds the actual machine name.
 */
using System;
using System.Collections.Generic;
using static System.Environment;
using System.Threading.Tasks;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.OperatingSystem
{
    /// <summary>
    /// Determine if the windows NetBIOS name is suitably anonymous.
    /// </summary>
    [TestID("8FEA106B-8CBC-4064-8AE0-CC07CDD43AAB")]
    internal class NetBiosNameTest : Test
    {
        /// <summary>
        /// Constructor for <see cref="NetBiosNameTest"/>
        /// </summary>
        /// <param name="testParams"></param>
        public NetBiosNameTest(ITestParams testParams) : base(testParams)
        { }

        /// <inheritdoc/>
        protected override Category GetCategory()
        {
            // ExtendedUnknown is excluded by TestSetCreator.GenerateTests, so this test is not in
            // the set it builds.
            return Category.ExtendedUnknown;
        }

        /// <inheritdoc/>
        protected override string GetDescription()
        {
            return "Checks whether this machine's NetBIOS name is appropriate. If it is inappropriate, the test is flagged with Medium Severity.";
        }

        /// <inheritdoc/>
        protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
        {
            return new List<Severity>() { Severity.None, Severity.Medium };
        }

        /// <inheritdoc/>
        protected override Task<TestResult> DoTestAsync()
        {
            ICollection<string> actionItems = new List<string>();

            IDictionary<string, object> publicData = new Dictionary<string, object>();
            IDictionary<string, object> privateData = new Dictionary<string, object>();

            // Adding a name to this array widens the check. The action item text names these same
            // two entries.
            string[] badListedNames = { "Zalmelin", "Seltenor" };
            // The match is on a substring, ignoring letter case. A name such as "ZALMELIN-SRV01"
            // contains "zalmelin", so it is flagged.
            bool isBadName = CheckBiosName(MachineName, badListedNames);

            if (isBadName)
            {
                actionItems.Add("Do not use an obvious NetBIOS name like Zalmelin or Seltenor.");
            }

            var severity = isBadName ? Severity.Medium : Severity.None;
            int failed = isBadName ? 1 : 0;

            publicData.Add("Bad NetBIOS Name", isBadName);
            // The machine name appears only in the private data.
            privateData.Add("NetBIOS Name", MachineName);

            return Task.FromResult(new TestResult(failed, severity, actionItems, publicData, privateData));
        }

        /// <summary>
        /// Lowercases the name once and each bad name on each pass with ToLowerInvariant. It
        /// returns true at the first entry found inside the name. An empty list returns false. Any
        /// empty entry matches every name, because Contains("") is true.
        /// </summary>
        private bool CheckBiosName(string netBiosName, params string[] badNames)
        {
            netBiosName = netBiosName.ToLowerInvariant();

            foreach (var badName in badNames)
            {
                if (netBiosName.Contains(badName.ToLowerInvariant()))
                    return true;
            }

            return false;
        }
    }
}
