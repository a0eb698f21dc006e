namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Site
{
    // CCNT message constants
    internal class CcntMsgConst
    {
        /// <summary>
        /// Template arguments: field name, old state, new state, operator.
        /// </summary>
        public const int EventParamFromTo = 1092354054; // "\"{0}\" from \"{1}\" to \"{2}\" by {3}"
        public const int FieldNameMifareSiteKeyMigrationState = 1102708982; // MIFARE Site Key Migration Status

        public const int ElmoMigrationStateStopped = 1102708984; // Migration state = Stopped
        public const int ElmoMigrationStateInProgress = 1102708985; // Migration state = In Progress
        public const int ElmoMigrationStatePaused = 1102708986; // Migration state = Paused
    }
}
