/*
 * Shared base for the Readers and Tokens checks. It sets the category and the possible severities,
 * and it blocks releases below 860. It runs the subclass check only when the CPNI Readers and
 * Tokens flag is set. DoTestAsync is sealed, so every subclass goes through that flag check before
 * DoReaderAndTokensTestAsync.
 */
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;


namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.CPNI.ReaderAndTokens
{
    internal abstract class ReadersAndTokensTestBase : Test
    {
        protected ReadersAndTokensTestBase(ITestParams testParams) : base(testParams)
        {
        }

        protected override Category GetCategory()
        {
            return Category.Configuration;
        }

        /// <summary>
        /// The version check only runs when the base class reports Runnable. Any other state
        /// from the base is passed through unchanged.
        /// </summary>
        public override TestRunnability GetRunnability()
        {
            var testState = base.GetRunnability();

            if (testState != TestRunnability.Runnable)
            {
                //  don't need to check other options
            }
            else if (TestParams.Version.Release < 860)
            {
                // For example, release 850 gives VersionNotSupported, while 860 and later keep
                // Runnable.
                return TestRunnability.VersionNotSupported;
            }

            return testState;
        }

        protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
        {
            // These are the only two severities the subclasses produce.
            return new List<Severity>
            {
                Severity.None,
                Severity.High
            };
        }

        protected sealed override async Task<TestResult> DoTestAsync()
        {
            // Reads the single mode flag from SingleValues; a false value skips the subclass query
            // entirely.
            var isCpniMode = Convert.ToBoolean(
                await DatabaseHelper.ExecuteScalar(
                    $@"SELECT CPNIReadersAndTokens FROM SingleValues", true));

            if (!isCpniMode)
            {
                // A disabled mode counts as a pass: count 0, severity None, and a summary entry
                // recording that the mode is off.
                return new TestResult(
                    0, 
                    Severity.None, 
                    new List<string>(),
                    summary: new Dictionary<string, object>
                    {
                        { "CPNI Readers and Tokens enabled", false }
                    },
                    new Dictionary<string, object>());
            }

            return await DoReaderAndTokensTestAsync();
        }

        /// <summary>
        /// Each check implements this, and it is called only when the mode flag is on.
        /// </summary>
        protected abstract Task<TestResult> DoReaderAndTokensTestAsync();
        
    }
}
