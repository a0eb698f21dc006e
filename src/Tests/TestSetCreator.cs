using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;

namespace Zalmelin.Security.SecurityHealthCheck.Tests
{
    /// <summary>
    /// TestSetCreator reads the <see cref="ITestParams"/> and creates an applicable list of <see cref="ITest"/>s for the given profile.
    /// </summary>
    public static class TestSetCreator
    {
        // Represents all running profiles of IsIT.CommandCentre.exe
        private static readonly List<Profile> m_runningProfiles = new List<Profile>();

        /// <summary>
        /// Runnning profiles
        /// </summary>
        public static IReadOnlyList<Profile> RunningProfiles => m_runningProfiles;

        /// <summary>
        /// Returns a list of tests instances to be run in the <see cref="TestRunner"/>.
        /// </summary>
        /// <param name="testParams">All the settings required to run the relevant tests</param>
        /// <param name="testIds">The selected test ids in the test set creator class.</param>
        /// <returns>The tests that can run (Item1) and the <see cref="TestInfo"/> of those that can't (Item2)</returns>
        public static Tuple<IList<ITest>, IList<TestInfo>> GenerateTests(ITestParams testParams, HashSet<Guid> testIds = null)
        {
            // Instantiate tests to return
            List<ITest> allTests = new List<ITest>();
            // Runnable tests
            List<ITest> runnableTests = new List<ITest>();
            // Unrunnable tests
            List<TestInfo> unrunnableTests = new List<TestInfo>();

            // Get all assemblies in the current app domain
            var allTypesInAssemblies = AppDomain.CurrentDomain.GetAssemblies().SelectMany(s => s.GetTypes());

            // Gets all types in application domain
            IEnumerable<Type> types = allTypesInAssemblies.Where(p => p.GetCustomAttributes(typeof(TestIDAttribute), true).Length > 0);

            // Collate an array of the EXCLUDED categories for this configuration to allow us to remove them easier later.
            Category[] excludedCategories =
            {
                Category.ExtendedUnknown,
                Category.None
            };

            // The profile list is shared and static, so it is cleared here. Otherwise profiles
            // from an earlier call would pile up and widen the test set.
            m_runningProfiles.Clear();

            // If the user has installed workstation via WorkStationInstallationLocations, we are only running this profile due to the database layout.
            if (testParams.WorkstationInstallationPaths.Any())
            {
                // A workstation install runs this single profile alone; no database queries or
                // licence checks are made.
                m_runningProfiles.Add(Profile.WorkstationOnly);
            }
            else
            {
                // Determine if SingleValues.AACSClass Can be used
                var hasAacsClassColumn = (short)Task.Run(() => DatabaseHelper.ExecuteScalar("SELECT ISNULL(COL_LENGTH('SingleValues', 'AACSClass'), 0)", true)).Result != 0;

                // Standard always applies to a non-workstation install, whatever the AACS class
                // turns out to be.
                m_runningProfiles.Add(Profile.Standard);

                // Fetch AACS Class as an integer
                if (hasAacsClassColumn)
                {
                    // This only runs once the column is known to exist, so the query cannot fail
                    // on an older schema. The result is cast straight to int.
                    int aacsClass = (int)Task.Run(() => DatabaseHelper.ExecuteScalar("SELECT AACSClass FROM SingleValues", true)).Result;

                    // The class levels add up: a class of 2 or 3 adds both AacsClass1 and
                    // AacsClass2And3, class 1 adds only AacsClass1, and 0 adds neither.
                    if (aacsClass >= 1)
                    {
                        m_runningProfiles.Add(Profile.AacsClass1Basic);
                    }
                    if (aacsClass >= 2)
                    {
                        m_runningProfiles.Add(Profile.AacsClass2And3);
                    }
                }

                if (LicenseHelper.IsFeatureEnabled(CCFeature.CAPSS))
                {
                    m_runningProfiles.Add(Profile.CAPSS);
                }
            }

            foreach (Type t in types)
            {
                // Every type marked with TestIDAttribute must be a Test with a constructor that
                // takes ITestParams, or this call throws.
                Test instanceOfType = (Test)Activator.CreateInstance(t, testParams);
                bool isRunnableTest = instanceOfType.ContainsProfile(m_runningProfiles) && !excludedCategories.Contains(instanceOfType.GetTestInfo().Category);
                // A null testIds means no selection was made, so every test that can run counts as
                // selected.
                bool isSelectedTest = testIds?.Contains(instanceOfType.GetTestInfo().ID) ?? true;

                if (isRunnableTest && isSelectedTest)
                {
                    allTests.Add(instanceOfType);
                }
            }

            // loop through tests and determine if we can run them
            foreach (ITest test in allTests)
            {
                // The Item1 list returned holds the runnable test instances. The Item2 list holds
                // TestInfo for the ones that can't run.
                if (test.GetRunnability() == TestRunnability.Runnable)
                {
                    runnableTests.Add(test);
                }
                else
                {
                    unrunnableTests.Add(test.GetTestInfo());
                }
            }

            // make objects to return
            return new Tuple<IList<ITest>, IList<TestInfo>>(runnableTests, unrunnableTests);
        }
    }
}
