using MileVo;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using System.Collections.Generic;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Controller
{
    /// <summary>
    /// Determines whether Controllers are configured for Sensor Bus and have Sensor Bus attached
    /// </summary>
    [TestID("7EDE84B1-A155-4DC0-90EA-6CBBAFF56EE2")]
    class ControllerSensorBusTest : ControllerBusTypeTest
    {
        /// <summary>
        /// Constructor with injected test parameters
        /// </summary>
        /// <param name="testParams">The test parameters</param>
        public ControllerSensorBusTest(ITestParams testParams)
            : base(testParams)
        {
        }

        /// <inheritdoc/>
        protected override Category GetCategory()
            => Category.ExtendedUnknown;

        /// <inheritdoc/>
        protected override string GetBusTypeName()
            => "Sensor Bus";

        /// <inheritdoc/>
        protected override int GetBusTypeNumber()
            => 4;

        /// <inheritdoc/>
        protected override Severity GetBusTypeSeverity()
            => Severity.Medium;

        /// <inheritdoc/>
        protected override string GetRecommendation()
            => string.Empty;

        /// <inheritdoc/>
        protected override string GetDescription()
            => "Checks for 6000 Controllers that have Sensor Bus configured and Sensor Bus devices. If any such Controllers are found, the test is flagged with Medium Severity.";

        /// <inheritdoc/>
        protected override List<FTItemType> GetDeviceTypeIds()
            => new List<FTItemType> {
                FTItemType.TautWireSensor,
                FTItemType.DisturbanceSensor
            };
    }
}
