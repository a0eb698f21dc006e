using MileVo;
using Zalmelin.Security.SecurityHealthCheck.Results;
using Zalmelin.Security.SecurityHealthCheck.Tests.Base;
using System.Collections.Generic;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Controller
{
    /// <summary>
    /// Determines whether Controllers are configured for GBus and have GBus attached
    /// </summary>
    [TestID("647C5983-8295-4350-8B23-48C44A2889C2")]
    class ControllerGBusTest : ControllerBusTypeTest
    {
        /// <summary>
        /// Constructor with injected test parameters
        /// </summary>
        /// <param name="testParams">The test parameters</param>
        public ControllerGBusTest(ITestParams testParams)
            : base(testParams)
        {
        }

        /// <inheritdoc/>
        protected override Category GetCategory()
            => Category.ExtendedUnknown;

        /// <inheritdoc/>
        protected override string GetBusTypeName()
            => "GBus";

        /// <inheritdoc/>
        protected override int GetBusTypeNumber()
            => 2;

        /// <inheritdoc/>
        protected override Severity GetBusTypeSeverity()
            => Severity.High;

        /// <inheritdoc/>
        protected override string GetRecommendation()
            => "Replace GBus devices with HBus.";

        /// <inheritdoc/>
        protected override string GetDescription()
            => "Checks for 6000 Controllers that have GBus configured and GBus devices connected. If any such Controllers are found, the test is flagged with High Severity.";

        /// <inheritdoc/>
        protected override List<FTItemType> GetDeviceTypeIds()
            => new List<FTItemType> {
                FTItemType.AlarmKeypad,
                FTItemType.GbusIOBoard,
                FTItemType.GbusInputBoard,
                FTItemType.GBusURIBoard,
                FTItemType.GbusHDIOBoard,
                FTItemType.FenceController
            };
    }
}
