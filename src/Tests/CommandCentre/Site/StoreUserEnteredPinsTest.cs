/*
 * Reports whether the server stores PINs entered by users, and rates the run High when it does.
 * DoTestAsync reads the StorePins setting with one SQL batch, converts it to a boolean, and adds a
 * recommendation only when it is true.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using Zalmelin.Security.SecurityHealthCheck.Utils;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Site
{
    /// <summary>
    /// Checks if PINs have been stored by the operator.
    /// </summary>
    [TestID("1D672AA5-7777-4BDB-ADCF-957B8532BADD")]
    internal class StoreUserEnteredPinsTest : Test
    {
        public StoreUserEnteredPinsTest(ITestParams testParams) : base(testParams)
        {
        }

        protected override Category GetCategory()
        {
            return Category.Configuration;
        }

        protected override string GetDescription()
        {
            return "Checks whether 'Store user PINs for later viewing' has been enabled on the server. If it has, the test is flagged with High Severity.";
        }

        protected override IReadOnlyCollection<Severity> GetPossibleSeverities()
        {
            return new List<Severity> { Severity.None, Severity.High };
        }

        protected override async Task<TestResult> DoTestAsync()
        {
            ICollection<string> testRecommendations = new List<string>();
            IDictionary<string, object> testSummary = new Dictionary<string, object>();
            IDictionary<string, object> testDetails = new Dictionary<string, object>();

            // if column exists, retrieve store pins value, otherwise produce true
            var storedPinsExist = await DatabaseHelper.ExecuteScalar("DECLARE @StorePinsTable TABLE (storepins bit)\r\n" +
                "INSERT INTO @StorePinsTable VALUES (1)\r\n" +
                "IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'SingleValues' AND COLUMN_NAME = 'StorePins') \r\n" +
                "    SELECT * FROM @StorePinsTable\r\n" +
                "ELSE\r\n" +
                "    EXEC(N'SELECT StorePins FROM SingleValues')", true);

            // Convert.ToBoolean maps the bit result to true or false; a null scalar converts to
            // false.
            var storedPinsExistResult = Convert.ToBoolean(storedPinsExist);
	
			// At most one item is flagged, since this is a single server setting.
			var itemsFlaggedCount = storedPinsExistResult ? 1 : 0;

            var testsSeverity = storedPinsExistResult ? Severity.High : Severity.None;

            // The value goes into both summary and details whether it is true or false.
            testSummary.Add("PINs stored", storedPinsExistResult);
            testDetails.Add("PINs stored", storedPinsExistResult);

            if (storedPinsExistResult)
            {
                testRecommendations.Add("Disable the server setting 'Store user PINs for later viewing'.");
            }

            return new TestResult(itemsFlaggedCount, testsSeverity, testRecommendations, testSummary, testDetails);
        }

        public override string GetTestName()
        {
            return "Store User Entered PINs Test";
        }
    }
}
