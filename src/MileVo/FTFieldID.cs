namespace MileVo
{
    /// <summary>
    /// Numeric field identifiers used to request and read item properties. The numbers are what
    /// travel over the interface, so an existing member must never be renumbered. The underlying
    /// type is int, and the largest value here (4000003) fits comfortably. A zero-initialised
    /// FTFieldID is Name, because Name is 0.
    /// </summary>
    public enum FTFieldID
    {
        // base fields. All FT items support these
        Name = 0,
        Description = 1,
        Created = 2,
        Version = 3,
        Modified = 4,
        ModifiedBy = 5,
        IconState = 6,
        AlarmState = 7,
        Dbid = 8,
        Icon = 9,
        Division = 10,
        DivisionID = 11,
        TypeName = 12,
        Status = 13,
        // stuff it doesn't make sense to request from
        // the head end, so we don't fetch it. We do,
        // however, handle them when they are sent to us
        // as pushes etc.
        Parent = 15,
        Object = 16,
        Type = 17,
        New = 18,
        StatusText = 19,
        Push = 20,
        Schedule = 21,
        AlarmZone = 22,
        PushTargetID = 23,
        Deleted = 24,
        Children = 25,
        DisableTamper = 26,
        Clsid = 27,
        StatusDateTime = 28,
        OneLineStatusText = 29,
        MostImportantAlarm = 30,
        ShortName = 31,
        SitePlanIDs = 32,
        ParentID = 33,
        ChildIDs = 34,
        Notes = 35,
        OverlayState = 36,
        ConnectionsChanged = 37,
        GlobalID = 38,
        StateNames = 39, // Duty mask node index
        ChangeHistory = 40,
        ChangeSet = 41,
        HomeServerID = 42,
        SerialisedStatus = 43,
        DataType = 44,
        DisableFrontTamper = 45,
        DisableRearTamper = 46,
        LowPowerThreshold = 47,
        EnableSecondaryLink = 48,
        DisplayName = 49,
        HomeServer = 50,
        SitePlanID = 51,
        Commands = 52,
        Verbs = 53,
        DefaultVerb = 54,
        OverrideVerbs = 55,
        OverrideCancelFlags = 56,
        ActionInfo = 57,
        MacroActionSets = 58,
        CanEditMultipleMacroActions = 59,
        CreatedByLocal = 60,
        StorePins = 61,
        ETag = 62, // Note: This is the "internal" ETag used to represent the entire history of a cached item
        AncestorIDs = 63,
        DescendantIDs = 64,
        HomeServerDisplayName = 65,
        ClassicSitePlanID = 66,
        StatusFlags = 67,
        TreeParent = 68,
        Text = 90, // string
        Metafile = 91 /* HANDLE */,
        ClipboardFormats = 92 /* HGLOBAL */,
        ConfigReport = 93,
        Language = 94,
        SupportedLanguages = 95,
        RichText = 96, // string
        ClipboardFormatETCs = 97, // array of ETC's

        // Clubs fields

        ClubMembershipRead = 100,
        ClubAddCardholders = 101,
        ClubRemoveCardholders = 102,
        CardholderReadClubs = 103,
        CardholderAddClubs = 104,
        CardholderRemoveClubs = 105,
        CardholderReadClubsWithParents = 106,

        CardholderLoginName = 107,
        CardholderPassword = 108,
        CardholderRequirePasswordChange = 109,
        CardholderAddOperatorClubs = 110,
        CardholderRemoveOperatorClubs = 111,
        CardholderReadOperatorClubs = 112,
        CardholderHashedPassword = 113, // set-only, for use when changing passwords
        CardholderAllowDropOn = 114,

        AccessTripletsWithRemote = 115,
        AccessTriplets = 116,

        ClubAddAccessTriplets = 118,
        ClubRemoveAccessTriplets = 119,
        ZoneReadClubs = 120,

        // operator clubs
        OperatorClubAddPrivileges = 121,
        OperatorClubReadPrivileges = 122,
        OperatorClubRemovePrivileges = 123,
        OperatorClubReadOperators = 124,
        OperatorClubAddOperators = 125,
        OperatorClubRemoveOperators = 126,
        OperatorClubReadDivisions = 127,
        OperatorClubAddDivisions = 128,
        OperatorClubRemoveDivisions = 129,
        OperatorClubReadWorkstations = 130,
        OperatorClubAddWorkstations = 131,
        OperatorClubRemoveWorkstations = 132,
        OperatorClubWorkstationRestriction = 133,
        OperatorClubReadPDFs = 134,
        OperatorClubAddPDFs = 135,
        OperatorClubRemovePDFs = 136,
        OperatorClubTripletAccessOverrideString = 137,
        OperatorClubTripletAccessOverrideLong = 138,
        OperatorClubTripletAccessOverrideUnknown = 139,
        CardholderReadClubsActiveOnlyWithParents = 140,

        // Clubs Operator Fields
        OperatorIsSysOp = 141,
        OperatorAllowCommandCentreLogon = 142,
        OperatorAllowWindowsLogon = 143,
        OperatorWindowsLoginName = 144,
        OperatorClubAddViewers = 145,
        OperatorClubRemoveViewers = 146,
        OperatorClubReadViewers = 147,
        OperatorReadViewers = 148,
        OperatorClubReadReports = 150,

        // Clubs Cardholder Fields
        CardholderReadClubIDsWithParents = 151,
        CardholderReadClubIDsActiveOnlyWithParents = 152,
        OperatorLocked = 155,

        // More Clubs Fields
        ClubReadMemberships = 156,
        ClubReadCardholderIDs = 157,
        CardholderReadMemberships = 158,
        CardholderReadClubIDs = 159,
        OperatorClubAutoLogoff = 160,
        ShowAllCardholderAccessGroupMemberships = 161, // show permissions which are disabled or are not yet active

        // field devices.
        FieldDeviceAddress = 510,
        FieldDeviceParent = 511,
        FieldDeviceType = 512,
        Bert = 513,
        Relationships = 514,
        SortedByName = 515,
        NumInputs = 516,
        NumOutputs = 517,
        NumReaders = 518,
        RelationshipsDependentsOnly = 519,
        ReaderLEDAddresses = 520,
        ReaderBeeperAddresses = 521,
        InputLabels = 522,
        OutputLabels = 523,
        ReaderLabels = 524,
        LocalBusLabel = 525,
        GBus1Label = 526,
        GBus2Label = 527,
        FieldDeviceLabel = 528,
        FenceZoneLabels = 529,

        // cardholder fields
        CardholderFirstName = 1000,
        CardholderLastName = 1001,
        IconSetID = 1007,
        IconSetType = 1008,
        AccessTripletClub = 1009,
        AccessTripletSchedule = 1010,
        AccessTripletAccessZone = 1011,
        IconSet = 1013,
        IconStateNames = 1014,
        AccessZoneSaltoOutput = 1015,

        // BERT fields
        BertSerialNumber = 1100,
        BertServerName = 1101,
        BertIPAddress = 1102,
        BertIPPort = 1103,
        BertLinkType = 1104,
        BertRASEntryName = 1105,
        BertRASUsername = 1106,
        BertRASPassword = 1107,
        BertMessageCount = 1108,
        BertMaxSessionTime = 1109,
        BertMaxIdleTime = 1110,
        BertGateway = 1111,
        BertSubnet = 1112,
        BertErnies = 1113,
        BertTimeZone = 1114,
        BertOfflineTime = 1115,
        BertModem = 1116,
        BertDialBaud = 1117,
        BertDialStop = 1118,
        BertDialParity = 1119,
        BertDialUseFlowControl = 1120,
        BertDialPh = 1121,
        BertDialOnMinPriority = 1122,
        BertDialAttempts = 1123,
        BertDialRedial = 1124,
        BertDialPause = 1125,
        BertDialCycles = 1126,
        BertDialOnMissingCard = 1127,
        BertDialMax = 1128,
        BertDialMin = 1129,
        BertDialMaxInact = 1130,
        BertDialFirstTime = 1131,
        BertDialLastTime = 1132,
        BertDialPeriod = 1133,
        BertDialOnPercentFull = 1134,
        BertDialServerIP = 1135,
        BertDialServerIPin = 1136,
        BertCertificate = 1137,
        BertDialPolicy = 1138,
        BertRestartAfterDownload = 1139,
        BertReadCardFormats = 1140,
        BertRemoveCardFormats = 1141,
        BertAddCardFormats = 1142,
        BertServerIPAddress = 1143,
        BertKeypads = 1144,
        BertGbusUnits = 1145,
        BertDiallers = 1146,
        BertUseServerIP = 1147,
        BertServerIPConfig = 1148,
        BertTimeZoneName = 1149,
        BertLiftHLI = 1151,
        BertCurrentDLLs = 1152,
        BertGBusReaders = 1153,
        BertSpecialCalendar = 1154,
        BertFlashProfile = 1155,
        BertDipSwitch1Enabled = 1156,
        BertDialGraceTime = 1158,
        BertGbusUnits2 = 1160,
        BertKeypads2 = 1161,
        BertFenceControllers = 1163,
        BertFenceControllers2 = 1164,
        BertElmoHostname = 1165,
        BertDNSIPAddress1 = 1166,
        BertDNSIPAddress2 = 1167,
        BertDNSIPAddress3 = 1168,
        BertDNSCacheTmoMins = 1169,
        BertUseDNS = 1170,
        BertReadVirtualOutputs = 1171,
        BertRemoveVirtualOutputs = 1172,
        BertAddVirtualOutputs = 1173,

        IsOverrideEnabled = 1175,
        GroverReaderVariant = 1176,
        BertUseSiteUSBDefaults = 1177,
        BertAllowUSBUpgrades = 1178,
        BertDownloadLimit = 1179,
        BertDeleteCustCard = 1180,
        BertDownloadSize = 1181,
        BertDownloadProgress = 1182,
        BertDownloadFilename = 1183,
        BertUSBRequiredSoftware = 1185,
        BertUSBRequiredCustom = 1186,
        BertBus1Type = 1189,
        BertBus2Type = 1190,
        BertAbusUnits = 1191,
        BertAbusUnits2 = 1192,
        BertAlarmTransmitter = 1193,
        BertBusPageContainsUnits = 1194,
        BertHasDirectConnectCdx4 = 1195,
        BertWebPageLink = 1196,
        BertMaxDoors = 1197,
        BertGroverControllerType = 1198,
        ReadControllers = 1199, // Controllers controlled by a single controller e.g. using live monitoring

        //Report fields
        ReportDescriptionNotes_Obsolete = 1200,
        ReportFormat = 1201,
        ReportDetailLevel = 1202,    //summary, detail, raw activity
        ReportCardholderFilterOption = 1203,
        ReportCardholderFilterDBID = 1204,
        ReportDestination = 1205,    //screen, printer, file
        ReportDestinationFile = 1206,
        ReportData = 1207,
        ReportActivityEventTypes = 1208,
        ReportActivityEventGroups = 1209,
        ReportActivityCardholders = 1210,
        ReportActivityAccessZones = 1211,
        ReportActivitySources = 1212,
        ReportAccessGroups = 1213,
        ReportDivisions = 1214,
        ReportAccessZones = 1215,
        ReportAccessibleByChildDivisions = 1216,
        ReportCardholderFields = 1217,
        ReportTimeClockType = 1218,
        ReportTimeClocks = 1219,
        ReportGraceTime = 1220,
        ReportActivityClubs = 1221,
        ReportActivityEscalatedOnly = 1222,
        ReportTimeZone = 1223,  // BYTE: 0=UTC,1=Local,2=Site,3=Custom; IsDefault when invalid value for report type, eg. Activity
        ReportTimeZonePOSIX = 1224, // string: TZI-style POSIX timezone string
        ReportLocaleID = 1225, // DWORD: 0=English,1=Chinese-Simplified,2=Korean
        ReportCustomTimezone = 1226, // string: specific timezone name for custom timezone
        ReportMacroDescription = 1227, // string
        ReportCopies = 1228, // byte
        ReportCustomLocale = 1229, // string
        WiringReportItems = 1230,
        ReportActivityLastNHours = 1231,
        ReportActivityEventPriorities = 1232,
        ReportCardholderCompetencies = 1233,
        ReportContactIDItems = 1234,
        ReportEmailCardholders = 1235,
        ReportScheduleEnabled = 1236,
        ReportScheduleData = 1237,
        ReportDefinition = 1238,
        ReportContract = 1239,
        ReportQueryContract = 1240,
        ReportRenderContract = 1241,
        ReportScheduleFrom = 1242,
        ReportScheduleUntil = 1243,
        ReportScheduleRepeatCount = 1244,
        ReportScheduleRepeatUnit = 1245,
        ReportScheduleWeekdayMask = 1246,
        ReportScheduleTimes = 1247,
        ReportLanguage = 1248,
        ReportPrinter = 1249,
        ReportFileName = 1250,
        ReportFileFormat = 1251,
        ReportLogo = 1252,
        ReportDisclaimer = 1253,
        ReportType = 1254,
        ReportImageNameFormat = 1256,  // number representing image name format
        ReportImageFormat = 1257, // number representing image format

        // door fields
        DoorEntryAccessZone = 1300,
        DoorEntryReaderOrInput = 1301,
        DoorEntryReaderOrInput2 = 1302,
        DoorEntryMethod = 1303,
        DoorExitAccessZone = 1304,
        DoorExitReaderOrInput = 1305,
        DoorExitReaderOrInput2 = 1306,
        DoorExitMethod = 1307,
        DoorOpenSensor = 1308,
        DoorLockSensor = 1309,
        DoorLockType = 1310,
        DoorIsTurnstile = 1311,
        DoorUnlockOutput = 1312,
        DoorRemoteRelease = 1313,
        DoorEmergencyRelease = 1314,
        DoorOpenTooLongAlarmTimeout = 1315,
        DoorOpenTooLongAlarmOutput = 1316,
        DoorUnlockedTooLongTimeout = 1317,
        DoorUnlockedTooLongOutput = 1318,
        DoorUnlockedDoorOpenTimeout = 1319,
        DoorPINEntryTimeout = 1320,
        DoorLockDelayTime = 1321,
        DoorUnlockDelayTime = 1322,
        DoorLockWaitTime = 1323,
        DoorUnlockWaitTime = 1324,
        DoorRelockDebounceTime = 1325,
        DoorCardSwipeWait = 1326,
        DoorAccessGrantedOutput = 1327,
        DoorExitGrantedOutput = 1328,
        DoorCanOpen = 1329,
        DoorLockedWhenOutputActivated = 1330,
        DoorOpenTooLongWarningTimeout = 1331,
        DoorOpenTooLongWarningOutput = 1332,
        DoorRetryTheLock = 1333,
        ftfi1stEntryPushbuttonIsFreeHandle = 1334,
        ftfi2ndEntryPushbuttonIsFreeHandle = 1335,
        ftfi1stExitPushbuttonIsFreeHandle = 1336,
        ftfi2ndExitPushbuttonIsFreeHandle = 1337,
        DoorDisableEntryBeepers = 1338,
        DoorDisableExitBeepers = 1339,
        DoorNotLockedWarningOutput = 1340,
        DoorLockFollowsEntryZoneOnly = 1341,
        DoorAlternateUnlockDelayTime = 1342,
        DoorDisableEntryFeedback = 1343,
        DoorDisableExitFeedback = 1344,
        DoorScheduleEntryAccessMode = 1345,
        DoorScheduleExitAccessMode = 1346,
        DoorLastAccessTime = 1347,
        DoorLastAccessType = 1348,
        DoorLastAccessCardholderID = 1350,
        DoorLastAccessZoneID = 1352,
        DoorLastAccessCardNumber = 1353,
        DoorLastAccessCardFacilityCode = 1354,
        DoorLastSuccessfulAccessTime = 1357,
        DoorLastAccessFormattedCardNumber = 1359,
        DoorPlayUnsecuredTone = 1360,
        DoorPlayReleasedTone = 1361,
        DoorLastSuccessfulAccessZoneID = 1362,
        DoorLastSuccessfulAccessCardholderID = 1363,
        DoorEmergencyReleaseOverride = 1364,

        // camera challenge fields
        ChallengeOverrideDefaults = 1380,
        ChallengeShowFirstName = 1381,
        ChallengeShowLastName = 1382,
        ChallengeShowDescription = 1383,
        ChallengeShowCardNumber = 1384,
        ChallengeFirstImage = 1385,  // CATAPIImage
        ChallengeSecondImage = 1386,  // CATAPIImage
        ChallengeAudioType = 1387,
        ChallengeAudioFile = 1388,
        ChallengeOperatorComment = 1389,
        ChallengePDFSelection = 1390,
        ChallengeAudioData = 1391,
        ChallengeDoor = 1393,
        ChallengeInput = 1394,

        // controller release fields
        DoorMasterReleaseInput = 1397,
        DoorMasterReleaseDelay = 1398,
        DoorInterlockPushbuttonOnly = 1399,

        // output fields
        OutputNumber = 1400,
        OutputOnText = 1401,
        OutputOffText = 1402,
        OutputSchedule = 1403,
        OutputPulsed = 1404,
        OutputPulseTime = 1405,
        OutputMaxOnTime = 1406,
        OutputOnMessage = 1407,
        OutputOffMessage = 1408,
        OutputInverted = 1409, // bool; Only used for Bert or GBus (not LocalBus)
        OutputOnTriggerString = 1410,
        OutputOffTriggerString = 1411,
        OutputStateMapping = 1412,
        OutputLimitActivations = 1413,
        OutputActivationReset = 1414,
        OutputActivationResetEnabled = 1415,

        // Hauppauge commend station fields
        CommendIPAddress = 1480,
        CommendPort = 1481,
        CommendCountdown = 1482,
        CommendPassword = 1483,
        CommendCanOpenDoor = 1484,
        CommendIntercomDoor = 1485,

        // AUSTCO intercom fields
        CommendIntercomSymbol = 1486,
        WorkstationIntercom = 1487,
        CommendIntercomMaster = 1488,
        CommendIntercomSipDevice = 1489,
        IPAddress = 1490,
        NodeSymbol = 1491,
        AudioSymbol = 1492,
        Countdown = 1493,
        CanOpenDoor = 1494,
        AustcoIntercomDoor = 1495,
        IntercomSymbol = 1496,
        AustcoPort = 1497,

        // input fields
        InputOpenText = 1500,
        InputCloseText = 1501,
        InputOutputs = 1502,
        InputSchedule = 1503,
        InputInvertedOutputs = 1504,
        InputInverted = 1506,
        InputBreakText = 1507,
        InputShortText = 1508,
        InputOpenMessage = 1509,
        InputCloseMessage = 1510,
        InputBreakMessage = 1511,
        InputShortMessage = 1512,
        InputTamperText = 1513,
        InputTamperMessage = 1514,
        InputNotIsolatable = 1515,
        InputDiallingXYZ = 1516,
        InputMaskedText = 1517,
        InputMaskedMessage = 1518,
        ELMOpenText = 1519,
        ELMCloseText = 1520,
        InputSixState = 1521,   // Bool; set for 6-state inputs, unset for modern 7-state inputs
        InputFaultText = 1522,
        InputFaultMessage = 1523,
        InputTwoState = 1524,   // Bool; if set, the input has two states, one for tampered and one for untampered.
        InputTroubleStateSetting = 1525, // Bool; 1 for resistance based inputs that are not in tamper state.

        // EOL config fields
        Inputs = 1600,
        DefinedEOLResistances = 1601,
        EOLResistance = 1602,
        EOLResistanceThresholds = 1603,
        UseableInputs = 1604,
        EOLResistance6State = 1605,
        EOLResistance6StateThresholds = 1606,

        // other controller fields
        OutputLocation = 1660,
        Doors = 1661,
        PDFs = 1662,
        Frequency = 1663,
        ManualOutputLocation = 1664,
        NameNotID = 1665,

        // relay fields
        Outputs = 1700,    // CATAPIArray of control entities
        OutputsA = 1701,
        OutputsB = 1702,
        UseableOutputs = 1703,

        // reader fields
        Readers = 1800,
        BertIP6AddressEnabled = 1801,
        BertIP6Address = 1802,
        BertServerIP6Address = 1803,
        BertIP6FullAddress = 1804,
        BertIP6NetworkPrefixEnabled = 1805,
        BertIP6NetworkPrefix = 1806,
        BertDHCPMode = 1807,
        GroverDHCPValidityTime = 1808,
        GroverDHCPCommandCentreServerIP = 1809,
        GroverDHCPCommandCentreServerIP6 = 1810,
        GroverDHCPCommandCentreServerName = 1811,
        GroverDHCPDNSServers = 1812,
        GroverDNSLookupPeriod = 1813,
        BertWANID = 1814,
        BertWANIP = 1815,
        BertWANPort = 1816,
        BertFTZVersions = 1817,

        // broadcast fields
        BroadcastNotificationBatchSize = 1880,
        BroadcastNotificationEmail = 1881,
        BroadcastNotificationSMS = 1882,
        BroadcastNotificationItemArray = 1883,
        BroadcastNotificationMessageArray = 1884,
        BroadcastNotificationSelectionCriteria = 1885,
        BroadcastNotificationMobile = 1886,

        // site fields
        SiteLowestAlarmingPriority = 1900,
        SiteAlarmPriorityNames = 1901,
        SiteAlarmPriorityColours = 1902,
        SiteAlarmPrioritySounds = 1903,
        SiteAlarmZoneStateNames = 1904,
        SiteBeepMilliseconds = 1905,
        SiteBeepPauseSeconds = 1906,
        SiteBeepNote = 1907,
        SiteCryptSeed = 1908,
        SiteFacilityCodes = 1909,
        SiteCryptSeeds = 1910,
        SiteMinimumPasswordLength = 1911,
        SitePasswordExpireTime = 1912,
        SiteRememberExpiredPasswords = 1913,
        SiteAutomaticLogoff = 1914,
        SiteOneSessionPerLogonName = 1915,
        SiteComplexPasswords = 1916,
        SitePasswordChangeInterval = 1917,
        SiteDisplayActivityWindow = 1918,
        SiteImportThirdPartyID = 1919,
        SiteAlarmZoneArmedStateName = 1920,
        SiteAlarmZoneDisarmedStateName = 1921,
        SiteAlarmZoneUser1StateName = 1922,
        SiteAlarmZoneUser2StateName = 1923,
        SiteAlarmZoneArmedStateNameIndex = 1924,
        SiteAlarmZoneDisarmedStateNameIndex = 1925,
        SiteAlarmPriorityTolerances = 1926,
        SiteAlarmPriorityForgetFloodIntervals = 1927,
        SiteEventGroupXYZMappings = 1928,
        SiteAlarmPriorityMultibreaks = 1929,
        SiteMinUserCodeLength = 1930,
        SitePhysicalMemory = 1931,
        SiteMinSQLServerMemory = 1932,
        SiteMaxSQLServerMemory = 1933,
        SiteEnableWorkstationRestrictions = 1934,
        SiteAlarmPriorityAudioTypes = 1935,
        SiteAlarmPriorityAudioFiles = 1936,
        SiteStateMapping = 1937,
        AlarmNotesOption = 1938,
        SiteAlarmNotesPriority = 1939,
        SiteAlarmNotes = 1940,
        SiteAlarmNotesCount = 1941,
        MifareEnhancedSiteKey = 1942, // Get-only
        ReadableMifareEnhancedSiteKey = 1943, // Get-only

        DatabaseMaintenanceTimeOfDay = 1944, //Alert time calculated when this changed.
        SiteVisitPurgeAgeInDays = 1945,
        MifarePlusMadWriteKey = 1946,
        DesfireDefaultAppKey = 1947,
        SiteAlarmPriorities = 1948,
        AperioDipSWAddress = 1949,
        AperioGLUAddress = 1950,
        SiteUnitTemperature = 1951,
        SiteUnitLongDistance = 1952,
        SiteUnitShortDistance = 1953,
        SiteUnitTension = 1954,
        SiteEnableActiveDirectorySingleSignOn = 1955,
        SiteActiveDirectoryServicePrincipalName = 1956,
        PurgeAuditHistory = 1957,
        PurgeAuditHistoryDays = 1958,
        SiteMimicLedResponse = 1959,
        AperioDeviceHasKeypad = 1960,
        AperioCacheEnabled = 1961,
        UpdateDatabaseStatistics = 1962,
        DatabaseMaintenanceLastCompletionTime = 1963,
        SiteRememberLastUsername = 1964,
        SiteLogonAttemptsBeforeLockout = 1970,
        SiteLockoutDuration = 1971,
        SiteAlarmPriorityMultibreakThreshold = 1972,
        SiteEnforceUKStandardsCompliance = 1973,
        SiteCPNIReadersAndTokens = 1974,

        OperatorSessionList = 2004,
        SiteAllowUSBUpgrades = 2005,
        SiteDownloadLimit = 2006,
        SiteEnableConfirmedAlarms = 2007,
        SiteDisableAlarmIndications = 2008,
        SiteDelayDialling = 2009,
        AutoProcessAlarmsPeriod = 2010,

        // Notification Specific configuration
        SiteNotifyEmailOutEnabled = 2011,
        SiteNotifyEmailOutAccount = 2012,
        SiteNotifyEmailOutPassword = 2013,
        SiteNotifyEmailOutServer = 2014,
        SiteNotifyEmailOutPort = 2015,
        SiteNotifyEmailOutSSL = 2016,
        SiteNotifySMSEnabled = 2017,
        SiteNotifySMSDomain = 2018,
        SiteNotifySMSFormat = 2019,
        SiteNotifySMSRequiresEmail = 2020, // Bool; True if the email address must include the account name.
        SiteNotifyIncludedPDFs = 2021,
        SiteNotifyIncludedPDFsAdded = 2022,
        SiteNotifyIncludedPDFsRemoved = 2023,
        SiteNotifyExpiryTime = 2024,
        SiteNotifyEmailInEnabled = 2025,
        SiteNotifyEmailInProtocol = 2026,
        SiteNotifyEmailInAccount = 2027,
        SiteNotifyEmailInPassword = 2028,
        SiteNotifyEmailInServer = 2029,
        SiteNotifyEmailInPort = 2030,
        SiteNotifyEmailInSSL = 2031,
        SiteNotifyEmailInInterval = 2032,
        SiteNotifyForwardAcks = 2033, // DEPRECATED UNUSED
        SiteNotifySMSItemNameFormat = 2034,
        SiteNotifyEmailOutSender = 2035,

        SiteLicenseFile = 2036,

        SiteMailUserAgents = 2037,

        SiteDefaultMailUserAgent = 2038,  // 0 if no default, 1 + index of Site_MailUserAgents (1-based) if there is one
        SiteWebServerBasePort = 2039,

        // event group fields
        SiteEventGroups = 2040,
        SiteEventGroupTitles = 2041,
        SiteEventTypes = 2042,

        // Licensing fields
        LicensingGroupSummaryList = 2043,

        //Event fields
        SiteEventTypesAddOrUpdate = 2044,

        // Email Template fields
        SiteIndividualEmailTemplate = 2045,
        SiteRoleEmailTemplate = 2046,
        SiteEventEmailTemplate = 2047,
        SiteBroadcastEmailTemplate = 2048,

        SiteWebServerAuthMode = 2049,
        SiteWebServerActiveAuthMode = 2050,
        SiteWebServerPrimaryStatus = 2051,
        SiteWebServerPrimaryPort = 2052,
        SiteWebServerEnrolmentStatus = 2053,
        SiteWebServerEnrolmentPort = 2054,
        SiteWebServerDevStatus = 2055,
        SiteWebServerDevPort = 2056,

        // Rest Api Fields

        SiteRestAPIPort = 2057,
        SiteRestAPIAuthMode = 2058,
        SiteRestAPIActiveAuthMode = 2059,
        SiteRestAPIPrimaryStatus = 2060,
        SiteRestAPIActivePort = 2061,
        SiteRestAPIEnabled = 2062,

        SiteMobilePushNotificationsEnabled = 2063,

        SiteCloudConfigured = 2064,
        SiteWANID = 2065,
        SiteWANIP = 2066,
        SiteWANPort = 2067,

        SiteWebServerEnabled = 2068,


        //Register Card Reasons
        CardEncodingReasons = 2069,
        CardEncodingRequiresReason = 2070,

        AlarmOnControllerUpgrade = 2071,
        SiteInputTroubleStateSettings = 2072,

        // schedule fields
        ScheduleData = 2100,
        ChangeScheduleData = 2101,
        ScheduleCalendar = 2102,
        ScheduleType = 2103,
        ScheduleTypeName = 2104,
        ScheduleStates = 2105,
        ScheduleStateNames = 2106,
        ScheduleDefaultState = 2107,
        ScheduleRelatedItems = 2108,

        // day category fields
        DayCategoryNumber = 2200,
        DayCategoryColor = 2201,
        CalendarDayCycle = 2250,
        CalendarDayCycleStartDate = 2251,
        CalendarDayCycleDayNames = 2252,
        CalendarSpecialDays = 2253,
        CalendarID = 2254,
        CalendarDayCycleDayDescriptions = 2255,
        CalendarDefaultSpecialDays = 2256,
        CalendarEffectiveSpecialDays = 2257,
        CalendarRemovedSpecialDays = 2258,

        // access zone field
        ZoneSchedule = 2300,
        ZoneAlarmSetInput = 2301,
        ZonePINOnlyPIN = 2302,
        ZoneLockedAccessMode = 2303,
        ZoneLockedPINsMode = 2304,
        ZoneUnlockedAccessMode = 2305,
        ZoneUnlockedPINsMode = 2306,
        AntiPassbackEnabled = 2307, // Bool
        AntiPassbackAutoForgiveTimeout = 2308, // Fwd Cmd Seconds; Only applies if AntiPassackAutoForgiveAll is false
        AntiPassbackAutoForgiveAllTime = 2309, // Seconds; the last calc'd value of the time the next global forgive will occur; read-only set by controller
        AntiPassbackAutoForgiveAll = 2310, // Bool; When true, anti-passback is globally forgiven at Site Preferences anti-passback renewal time
        AccessZoneReadControllers = 2311,

        AlarmZoneID = 2312,
        AlarmZoneName = 2313,
        ZoneDualAuthClubForFirstCard = 2314,
        ZoneDualAuthClubForSecondCard = 2315,
        AccessZoneBert = 2316,
        ZoneCountEnable = 2317,        // bool
        ZoneCountOverrides = 2318,     // bool
        ZoneCountArmOnEmpty = 2319,    // bool
        ZoneCountZeroIsMidrange = 2320,// bool
        ZoneCountMin = 2321,           // INT
        ZoneCountMax = 2322,           // INT
        ZoneCountMinGrace = 2323,      // seconds
        ZoneCountMidGrace = 2324,      // seconds
        ZoneCountMaxGrace = 2325,      // seconds
        ZoneEmptyOutputs = 2326,       // array
        ZoneCountMinOutputs = 2327,    // array
        ZoneCountMidOutputs = 2328,    // array
        ZoneCountMaxOutputs = 2329,    // array
        AccessZoneAntiPassbackUseBert = 2330, // bool
        AccessZoneAntiTailgateEnabled = 2331, // bool
        AccessZoneExitDoors = 2332,       // array of access zone or NULL item ids

        AccessZoneChildrenIDs = 2333,  // array of child FTIDs; settable only

        ZoneCountMinMessage = 2334,    // string
        ZoneCountMidMessage = 2335,    // string
        ZoneCountMaxMessage = 2336,    // string

        ZoneCountStatusText = 2337,    // string; the status text never includes the zone name

        ButtonOverrideDuration = 2338,
        ButtonOverrideInputs = 2339,   //array of input pFTIDs
        ButtonOverrideEnabled = 2340,

        ZoneLockdownSource = 2341,     // if another zone location monitoring overrides this one, will be nonNULL
        ZoneCountIncInputs = 2342,     // array of input pFTIDs
        ZoneCountDecInputs = 2343,     // array of input pFTIDs
        ZoneOverride = 2344,
        ZoneOverrideOccurred = 2345,

        ZoneOverrideAccessMode = 2346,
        ZoneOverrideDuration = 2347,
        ZoneOverrideBy = 2348,
        ZoneOverrideLocation = 2349,

        ZoneCompetencies = 2350,        // array
        ZoneAddCompetencyExemptions = 2351,
        ZoneRemoveCompetencyExemptions = 2352,
        ZoneReadCompetencyExemptions = 2353,
        ZoneCompetencyEnforced = 2354,        // bool
        ZoneCompetencySortOrder = 2355,       // CCOMPETENCYSORT
        ZoneCompetenciesRequireAll = 2356,    // bool
        NoCompetenciesORMsg = 2357,           // string

        PersonalisedActions = 2358,           // array
        AccessZoneHasSomeActions = 2359,    // bool
        PersonalisedActionActor = 2360,    // byte; PERSONALISEDACTION_ACTOR
        PersonalisedActionAction = 2361,    // byte; PERSONALISEDACTION
        AccessZonePATriggerOnAccessTaken = 2362,        // bool
        AccessZoneReadActorClubs = 2363,    // CLUBCLUBIDREAD
        AccessZoneMode1Name = 2364,
        AccessZoneMode2Name = 2365,
        AccessZoneTerminals = 2366,     // array; pFTIDs of terminals

        // FR-14836: First-card Unlock
        AccessZoneFirstCardUnlockMode = 2367, // BYTE
        // FR-8751: Mobile Reader and Mobile Access Action
        AccessZoneUsedByMobileReader = 2368, // BYTE
        AccessZoneMobileReaderGrantActionItemID = 2369, //CATAPIItemOutputSetting
        AccessZoneMobileAccessType = 2370, // byte of zone setting enum
        StrictAntiTailgate = 2371, // Bool defaults to False
        ZoneDisarmAccessGroupAlarmZoneList = 2372, // Access Group Disarm Alarm Zone List
        ZonePreventAccessAlarmZoneAccessGroupList = 2373, // Access Group Prevent Access if Alarm Zone Armed Alarm Zone List

        // alarm zone fields
        AlarmZoneKeyswitch = 2400,
        AlarmZoneKeyOpenState = 2401,
        AlarmZoneKeyClosedState = 2402,
        AlarmZoneRetrySeconds = 2403,
        AlarmZoneClients = 2404,
        AlarmZoneEntryDelaySet = 2405,
        AlarmZoneEntryDelayUnset = 2406,
        AlarmZoneEntryDelayUser1 = 2407,
        AlarmZoneEntryDelayUser2 = 2408,
        AlarmZoneExitDelaySet = 2409,
        AlarmZoneExitDelayUnset = 2410,
        AlarmZoneExitDelayUser1 = 2411,
        AlarmZoneExitDelayUser2 = 2412,
        AlarmZoneStateChangeTimeout = 2413,
        AlarmZoneHVLFSchedule = 2414,
        AlarmZoneHVLFKeyswitch = 2415,
        AlarmZoneHVLFKeyClosedState = 2416,

        GetAutoAcking = 2449, // Alarm auto ack bug fix

        AlarmZonePushbuttonsSet = 2450,
        AlarmZonePushbuttonsUnset = 2451,
        AlarmZonePushbuttonsUser1 = 2452,
        AlarmZonePushbuttonsUser2 = 2453,
        AlarmZoneEntryWarnings = 2454,
        AlarmZoneExitWarnings = 2455,
        AlarmZoneEntryPoints = 2456,
        AlarmZoneExitPoints = 2457,
        AlarmZoneReflectOutputsSet = 2458,
        AlarmZoneReflectOutputsUnset = 2459,
        AlarmZoneReflectOutputsUser1 = 2460,
        AlarmZoneReflectOutputsUser2 = 2461,
        AlarmZoneEntryWarningReaders = 2462,
        AlarmZoneExitWarningReaders = 2463,
        AlarmZoneManualSetTimeout = 2464,
        AlarmZoneManualUnsetTimeout = 2465,
        AlarmZoneManualUser1Timeout = 2466,
        AlarmZoneManualUser2Timeout = 2467,
        AlarmZoneDefaultArmMode = 2468,
        AlarmZoneForceMode = 2469,
        AlarmZoneIsolateMode = 2470,
        AlarmZoneDependsOn = 2471,
        AlarmZoneDiallingGG = 2473,
        AlarmZoneDiallingACCT = 2474,
        AlarmZoneDialler = 2475,
        AlarmZoneInputsToIgnore = 2476,
        AlarmZoneNotifyRestoral = 2477,
        AlarmZoneReadMonitoringControllers = 2479,
        AlarmZoneReadFenceZones = 2480,
        AlarmZonePrearmTimeout = 2481,
        AlarmZonePotentialAlarmReaders = 2482,
        AlarmZonePotentialAlarmOutputs = 2483,
        AlarmZoneEntryPath = 2484,
        AlarmZoneResetConfAlarms = 2485,
        AlarmZoneDisableCAOnAccess = 2486,
        AlarmZoneDisableCAInputs = 2487,
        AlarmZoneFailArmOnUnacknowledged = 2488,
        AlarmZoneIgnoreAtArmAndExitDelay = 2489,
        AlarmZoneAutoArmAfterDependents = 2490,
        AlarmZoneAutoDisarmAfterDependent = 2491,
        AlarmZoneFailArmWithActiveAlarms = 2492,
        AlarmZoneFailAtEndOfExitDelay = 2493,

        // action plan fields
        ActionPlanReadOutputs = 2500,
        /// <summary>
        /// Each action plan group gets a base name that equals its Set slot. The Unset, User1 and
        /// User2 slots follow at base+1 to base+3. For example, EventPriority has base 2505, so
        /// Unset is 2506 and User2 is 2508.
        /// </summary>
        ActionPlanReadOutputsSet = 2500,
        ActionPlanReadOutputsUnset = 2501,
        ActionPlanReadOutputsUser1 = 2502,
        ActionPlanReadOutputsUser2 = 2503,
        /// <summary>
        /// Action plan groups step by 5. The fifth slot of a group is either left free or used by a
        /// HeadEnd field, as with 2509 here.
        /// </summary>
        ActionPlanEventPriority = 2505,
        ActionPlanEventPrioritySet = 2505,
        ActionPlanEventPriorityUnset = 2506,
        ActionPlanEventPriorityUser1 = 2507,
        ActionPlanEventPriorityUser2 = 2508,
        ActionPlanEventPriorityHeadEnd = 2509,
        ActionPlanDeactivateOutputsWhenInactive = 2510,
        ActionPlanDeactivateOutputsWhenInactiveSet = 2510,
        ActionPlanDeactivateOutputsWhenInactiveUnset = 2511,
        ActionPlanDeactivateOutputsWhenInactiveUser1 = 2512,
        ActionPlanDeactivateOutputsWhenInactiveUser2 = 2513,
        ActionPlanEscUnackedSeconds = 2515,
        ActionPlanEscUnackedSecondsSet = 2515,
        ActionPlanEscUnackedSecondsUnset = 2516,
        ActionPlanEscUnackedSecondsUser1 = 2517,
        ActionPlanEscUnackedSecondsUser2 = 2518,
        ActionPlanEscActiveSeconds = 2520,
        ActionPlanEscActiveSecondsSet = 2520,
        ActionPlanEscActiveSecondsUnset = 2521,
        ActionPlanEscActiveSecondsUser1 = 2522,
        ActionPlanEscActiveSecondsUser2 = 2523,
        ActionPlanEscAlarmCount = 2525,
        ActionPlanEscAlarmCountSet = 2525,
        ActionPlanEscAlarmCountUnset = 2526,
        ActionPlanEscAlarmCountUser1 = 2527,
        ActionPlanEscAlarmCountUser2 = 2528,
        ActionPlanEscDoublePointSeconds = 2530,
        ActionPlanEscDoublePointSecondsSet = 2530,
        ActionPlanEscDoublePointSecondsUnset = 2531,
        ActionPlanEscDoublePointSecondsUser1 = 2532,
        ActionPlanEscDoublePointSecondsUser2 = 2533,
        ActionPlanEscDoubleZoneSeconds = 2535,
        ActionPlanEscDoubleZoneSecondsSet = 2535,
        ActionPlanEscDoubleZoneSecondsUnset = 2536,
        ActionPlanEscDoubleZoneSecondsUser1 = 2537,
        ActionPlanEscDoubleZoneSecondsUser2 = 2538,
        ActionPlanExecutable = 2540,
        ActionPlanExecutableSet = 2540,
        ActionPlanExecutableUnset = 2541,
        ActionPlanExecutableUser1 = 2542,
        ActionPlanExecutableUser2 = 2543,
        ActionPlanReadTriggers = 2545,
        ActionPlanReadTriggersSet = 2545,
        ActionPlanReadTriggersUnset = 2546,
        ActionPlanReadTriggersUser1 = 2547,
        ActionPlanReadTriggersUser2 = 2548,
        ActionPlanDialers = 2550,
        ActionPlanDialersSet = 2550,
        ActionPlanDialersUnset = 2551,
        ActionPlanDialersUser1 = 2552,
        ActionPlanDialersUser2 = 2553,
        /// <summary>
        /// The Escalated variants of the first six groups sit together at 2555–2560 rather than in
        /// each group's fifth slot.
        /// </summary>
        ActionPlanReadOutputsEscalated = 2555,
        ActionPlanEventPriorityEscalated = 2556,
        ActionPlanDeactivateOutputsWhenInactiveEscalated = 2557,
        ActionPlanExecutableEscalated = 2558,
        ActionPlanReadTriggersEscalated = 2559,
        ActionPlanDialersEscalated = 2560,
        /// <summary>
        /// This group has no base-name alias. Its Escalated slot is base+4 (2569).
        /// </summary>
        ActionPlanKeepAlarmRelaysActiveSet = 2565,
        ActionPlanKeepAlarmRelaysActiveUnset = 2566,
        ActionPlanKeepAlarmRelaysActiveUser1 = 2567,
        ActionPlanKeepAlarmRelaysActiveUser2 = 2568,
        ActionPlanKeepAlarmRelaysActiveEscalated = 2569,
        /// <summary>
        /// From here on, each group's fifth slot holds its Escalated field. For example, AddOutputs
        /// is 2570, so AddOutputsEscalated is 2574.
        /// </summary>
        ActionPlanAddOutputs = 2570,
        ActionPlanAddOutputsSet = 2570,
        ActionPlanAddOutputsUnset = 2571,
        ActionPlanAddOutputsUser1 = 2572,
        ActionPlanAddOutputsUser2 = 2573,
        ActionPlanAddOutputsEscalated = 2574,
        ActionPlanRemoveOutputs = 2575,
        ActionPlanRemoveOutputsSet = 2575,
        ActionPlanRemoveOutputsUnset = 2576,
        ActionPlanRemoveOutputsUser1 = 2577,
        ActionPlanRemoveOutputsUser2 = 2578,
        ActionPlanRemoveOutputsEscalated = 2579,
        /// <summary>
        /// AddTriggers uses a sixth slot for HeadEnd (2585), so RemoveTriggers starts at 2588, not
        /// 2585.
        /// </summary>
        ActionPlanAddTriggers = 2580,
        ActionPlanAddTriggersSet = 2580,
        ActionPlanAddTriggersUnset = 2581,
        ActionPlanAddTriggersUser1 = 2582,
        ActionPlanAddTriggersUser2 = 2583,
        ActionPlanAddTriggersEscalated = 2584,
        ActionPlanAddTriggersHeadEnd = 2585,
        ActionPlanRemoveTriggers = 2588,
        ActionPlanRemoveTriggersSet = 2588,
        ActionPlanRemoveTriggersUnset = 2589,
        ActionPlanRemoveTriggersUser1 = 2590,
        ActionPlanRemoveTriggersUser2 = 2591,
        ActionPlanRemoveTriggersEscalated = 2592,
        ActionPlanRemoveTriggersHeadEnd = 2593,
        ActionPlanReadTriggersHeadEnd = 2595,
        ActionPlanReadNeedsAcknowledgementHeadEnd = 2597,

        // club fields
        ClubMemberName = 2600,
        CardholderClubName = 2601,

        ClubReadAlarmZones = 2606,
        ClubAddAlarmZones = 2607,
        ClubRemoveAlarmZones = 2608,
        ClubPrivileges = 2609,
        ClubReadAlarmZonesWithRemote = 2610,
        ReadPersonalDataFieldsWithParents = 2611,

        ReadAllPersonalDataFields = 2612,
        AddPersonalDataFields = 2613,
        RemovePersonalDataFields = 2614,
        ReadPersonalDataFieldIDsWithParents = 2615,

        // club membership fields
        ClubMembershipFromDefault = 2621,
        ClubMembershipUntilDefault = 2622,
        ClubMembershipAutoRemoveExpired = 2623,
        ClubMembershipClub = 2624,
        ClubMembershipCardholder = 2625,
        ClubMembershipFromWhen = 2626,
        ClubMembershipFromWhenString = 2627,
        ClubMembershipUntilWhen = 2628,
        ClubMembershipUntilWhenString = 2629,
        GridItemTextStatusColour = 2630,
        ClubMembershipStatus = 2631,

        //club exempt access zone
        ClubExemptAccessZones = 2632,

        // club privilege fields
        ClubPrivilegeBegin = 2633,
        /// <summary>
        /// ClubPrivilegeVisitor shares 2633 with ClubPrivilegeBegin, which marks where the
        /// privilege values start.
        /// </summary>
        ClubPrivilegeVisitor = 2633,
        ClubPrivilegeEscort = 2634,
        ClubPrivilegeDisarm = 2635,
        ClubPrivilegeLockAndUnlock = 2636,
        ClubPrivilegeArm = 2637,
        ClubPrivilegeView = 2638,
        ClubPrivilegeAcknowledge = 2639,
        ClubPrivilegeForceArm = 2640,
        ClubPrivilegeAutoIsolate = 2641,
        ClubPrivilegeShunt = 2642,
        ClubPrivilegePrompt = 2643,

        ClubAntipassbackResponse = 2644,
        ClubAntitailgateResponse = 2647,
        ClubPrivilegeLockdown = 2650,
        ClubPrivilegeOnlyAcknowledgeLow = 2651,
        ClubPrivilegeTestMode = 2652,
        ClubPrivilegeNoOdometer = 2653,
        ClubPrivilegeToggleFenceMode = 2654,
        ClubPrivilegeLockoutFence = 2655,
        ClubPrivilegeOverrideLockout = 2656,

        // FR-2390 - Dual Mode Prox and PIN
        ClubPrivilegeDualModeProxPin = 2657,
        // FR-14836: First-card Unlock Club Privilege
        ClubPrivilegeFirstCardUnlock = 2658,
        ClubPrivilegeAperioPrivacy = 2659,
        ClubPrivilegeAperioOffline = 2660,
        ClubPrivilegeArmWithActive = 2661,

        ClubPushCardholderNameByCompetency = 2670, //available cardholder names for this user are distinct by their competency
        ClubAddRemoteAlarmZones = 2671,
        ClubRemoveRemoteAlarmZones = 2672,


        // access triplet fields
        AccessTripletFrom = 2700,
        AccessTripletUntil = 2701,

        // detection windows
        MifareCSNs = 2740,

        CustomisationComponent = 2741,

        DetectionWindow = 2750,
        DetectionThreshold = 2751,
        AlarmLatchDuration = 2752,
        OutputLED = 2753,

        TiltThreshold = 2760,

        DynamicThreshold = 2761,
        DynamicCountThreshold = 2762,
        DynamicHoldTime = 2763,
        DynamicMemoryLength = 2764,

        MaximumEventCount = 2765,

        FieldDeviceMbusAddress = 2770, // mbus for field device, abus for head unit

        //Moduteq
        ModuteqDevices1a = 2771,
        ModuteqDevices1b = 2772,
        ModuteqDevices2a = 2773,
        ModuteqDevices2b = 2774,

        // Morpho field(s)
        DataViewing = 2775, // reading is array of bytes;  DATAVIEWING enum

        DynamicData = 2776,

        // cardholder methods
        AddCards = 2800,
        RemoveCards = 2801,
        SetCards = 2802,
        ReadCardsAndBiometrics = 2803,
        Authorised = 2804, // card numbers are authorised across entire site
        HasUsercodeConflict = 2805, //  true if must isolate; read-only. Isolating/fixing this is a separate calling-level functionality from the user-supplied write of 'User_Code'
        ReadPersonalData = 2806,
        SetPersonalData = 2807,
        LastAccessTime = 2808,
        LastAccessType = 2809,
        LastAccessDoorOrLiftID = 2810,
        LastAccessZoneID = 2811,        // can be NULL which indicates controller-local access zone 0
        LastAccessCardNumber = 2812,
        LastAccessCardFacilityCode = 2813,
        LastAccessCardTechnology = 2814,
        LastAccessServerID = 2816,
        ReadPersonalDataAllLinked = 2817,
        ReadPersonalDataAllEntries = 2819,  // Returns an array of all PD fields that have an entry. Can be combined with discovery methods and activity report fields.
        CardholderUserCode = 2820,
        LastSuccessfulAccessZoneID = 2821,
        LastSuccessfulAccessTime = 2822,

        CardActivationStatus = 2823,  // BYTE
        UseAlternateUnlockTime = 2824,  // bool
        VisitorEscort = 2825,  // Visitor Escort
        VisitorManagementCardholderHoverString = 2826,

        VisitorVisits = 2830, // CATAPIArray of Visitor Visit(s)
        VisitsEscort = 2831, // GUID
        CurrentlyEscorting = 2832, // CATAPIArray of Visitor Visit(s)

        OperatorPDFAccess = 2833,

        CurrentlyHosting = 2834,  // CATAPIArray of Visitor Visit(s)

        ReadPersonalDataMetadata = 2835,

        // fields used for sending out notifications (ie. in notif filters and tuples)
        NotificationEmailAddresses = 2836,
        NotificationPhoneNumbers = 2837,

        CardholderEmailAddress = 2838,

        //RPAS
        ReadCardsOnly = 2839,

        PDFsChanged = 2840,

        //For Role Induction Status
        InductionMaterialRead = 2842,
        CardholderHasEmailAddress = 2843,
        CompetencyActivationStatus = 2844,

        CardholderAddCardStateChangeReasons = 2845,
        LogCardholderViewerSearchesForOperator = 2846,
        ReadCardsFull = 2847, // Returns the full set of card information   

        // eventgroup fields
        EventGroupAlarmZones_Specific = 2900,
        EventGroupAlarmZones_Defaults = 2901,
        EventGroupActionPlans_Specific = 2902,
        EventGroupActionPlans_Defaults = 2903,
        EventGroupAlarmInstructions_Specific = 2904,
        EventGroupAlarmInstructions_Defaults = 2905,
        EventTypeAlarmInstructions_Specific = 2906,
        EventTypeAlarmInstructions_Defaults = 2907,

        EventGroupAlarmZones = 2950, // resolved
        EventGroupActionPlans = 2951, // resolved
        EventGroupAlarmInstructions = 2952, // resolved
        EventTypeAlarmInstruction = 2953, // resolved

        DivisionVMSConfigActive = 3000,
        DivisionVMSGraceTime = 3001,
        DivisionTimeZone = 3002,
        DivisionVMSConfig = 3003,
        DivisionVMSParentDivisionID = 3004,
        DivisionDescendants = 3005,
        DivisionDescendantIDs = 3006,
        VMSVisitorType = 3050,
        VMSCardType = 3051,
        InterfaceType = 3100,
        CardDataType = 3101,
        Keypad = 3102,
        KeyMapID = 3103,
        KeyMap = 3104,
        AllKeyMaps = 3105,
        CardRelay = 3120,

        LiftCarFloorSelectTimeout = 3201,
        LiftCarPINEntryTimeout = 3202,
        LiftCarCardSwipeTimeout = 3203,
        LiftCarFloors = 3204,
        LiftCarFailFree = 3205,
        LiftCarHLI = 3206,
        LiftCarGroupNumber = 3207,
        LiftCarNumber = 3208,
        LiftCarDisableFeedback = 3209,
        LiftCarFloorName = 3210,
        LiftCarFloorAccessZone = 3211,
        LiftCarFloorOutput = 3212,
        LiftCarFloorInput = 3213,
        LiftCarUseOtisCompassReader = 3214,
        LiftCarOtisCompassOperationalMode = 3215,

        // code field
        CodeVersion = 3300,
        CodeFile = 3301,

        // hauppauge fields
        IntercomGain = 3302,
        IntercomVolume = 3303,

        CameraWatchingStations = 3350,
        CameraRotation = 3351,
        CameraFramesPerHour = 3352,
        CameraImagesBefore = 3353,
        CameraImagesAfter = 3354,
        CameraCompression = 3355,
        CameraReconLevel = 3356,
        CameraExposureComp = 3357,
        CameraMainsFreq = 3358,
        CameraMotionConfig = 3359,
        CameraMotionHystOn = 3360,
        CameraMotionHystOff = 3361,
        CameraMeterPattern = 3362,
        CameraImageSequenceGuid = 3363,
        CameraImageSequenceCamera = 3364,

        // card type fields
        CardTypeTechnology = 3400,
        CardTypeFacilityCode = 3401,
        CardTypeMinimumNumber = 3402,
        CardTypeMaximumNumber = 3403,
        CardTypeActivationDate = 3404,
        CardTypeExpiryDate = 3405,
        CardTypeIssueLevel = 3406,
        CardTypeInactivityTimeout = 3407,
        CardTypePinLength = 3408,
        CardLayout = 3410,
        SaltoEventsOnCards = 3411,
        MorphoFingerprintsOnCard = 3412,

        CardTypeLastBulkEncodedNumber = 3420,
        CardTypeAllowForCardholderUse = 3421,
        CardTypeIsBiometric = 3422,
        CardTypeReadableMifareSiteKey = 3423,
        CardNumberFormatClassID = 3425,
        CardNumberFormatName = 3426,

        CardTypeMinimumNumberString = 3427,
        CardTypeMaximumNumberString = 3428,

        CardTypeWarningPeriod = 3429,
        CardTypeWarningPeriodType = 3430,
        CardTypeEnableExpiryNotifications = 3431,
        CardTypeIsPiv = 3432,
        CardTypeCredentialClass = 3433,
        CardTypeMobileSendRegistrationEmail = 3434,
        CardTypeMobileSendRegistrationSms = 3435,

        CardTypeRegexSyntax = 3441,
        CardTypeIsUtf8Encoding = 3442,
        CardTypeRegexDesc = 3443,
        CardTypeCardWorkflow = 3444,
        CardTypeInitialCardState = 3445,
        CardTypeCardStates = 3446,

        // Operator privilege fields
        OperatorPrivilegeNameKey = 3450,
        OperatorPrivilegeAddClubs = 3451,
        OperatorPrivilegeReadClubs = 3452,
        OperatorPrivilegeRemoveClubs = 3453,
        OperatorPrivilegeTypeKey = 3454,
        OperatorPrivilegeTypeName = 3455,

        // Personal Data fields
        PersonalDataFieldType = 3500,
        PersonalDataFieldDefaultValue = 3501,
        AddClubs = 3502,
        RemoveClubs = 3503,
        ReadClubs = 3504,
        ImageWidth = 3505,
        ImageHeight = 3506,
        ImageFormat = 3507,
        ImageQuality = 3508,
        PersonalDataFieldIsRequiredField = 3509,
        PersonalDataFieldIsUniqueField = 3510,
        PersonalDataFieldTypeName = 3511,
        PersonalDataFieldDefaultAccess = 3512,
        PersonalDataFieldStrEnumList = 3513,
        PersonalDataFieldSortPriority = 3514,
        PersonalDataFieldDefaultStr = 3515,
        PersonalDataFieldFieldID = 3516,
        PersonalDataFieldDefaultInt = 3517,
        PersonalDataFieldRestrictedList = 3518,
        PersonalDataFieldDateLowerLimit = 3519,
        PersonalDataFieldDateUpperLimit = 3520,
        PersonalDataFieldDefaultDate = 3521,
        PersonalDataFieldStrEnumListAdd = 3522,
        PersonalDataFieldStrEnumListRemove = 3523,
        PersonalDataFieldRegex = 3524, // DEPRECATED
        PersonalDataFieldRegexSyntax = 3525,
        PersonalDataFieldRegexDesc = 3526,
        PersonalDataFieldBaseType = 3527,
        PersonalDataFieldNotificationCapable = 3528,
        PersonalDataFieldNotificationsEnabled = 3529,
        PersonalDataFieldNotificationGlobalID = 3530,
        PersonalDataFieldNotificationFieldID = 3531,
        PersonalDataFieldAutogenerated = 3532,
        PersonalDataFieldNumericAutoGenMin = 3533,
        PersonalDataFieldNumericAutoGenMax = 3534,
        PersonalDataFieldNumericNonReusable = 3535,
        OperatorClubReadPDFAccess = 3540,
        OperatorClubSetPDFAccess = 3541,
        OperatorClubReadCompetencyAccess = 3542,
        OperatorClubSetCompetencyAccess = 3543,

        // Card fields
        CardNumber = 3550,
        CardType = 3551,
        CardIssueLevel = 3552,
        CardEnabled = 3553,
        CardActivationTime = 3554,
        CardExpiryTime = 3555,
        CardResident = 3556,
        CardTrace = 3557,
        CardFacilityCode = 3558,
        CardTechnology = 3559,
        CardLEPIssueLevel = 3560,
        CardLEPTime = 3561,
        CardHistoryAction = 3562,
        CardPhysicalSerialNumber = 3563,
        CardHistoryEntryAdd = 3564,
        CardState = 3565,
        CardCardholder = 3566,
        CardFormattedNumber = 3567,
        CardPIN = 3568,
        CardInvitationEmail = 3569,
        CardInvitationSmsNumber = 3570,

        // PIV Card Fields

        // PIV Card CHUID Fields
        PivCardChuidHash = 3575,
        PivCardChuidFascn = 3576,
        PivCardChuidOrgID = 3577,
        PivCardChuidDuns = 3578,

        // PIV Card Cert (CATAPIBiometricCertificate)
        PivCardIssuerSigCert = 3579,
        PivCardCardAuthCert = 3580,
        PivCardPivAuthCert = 3581,
        PivCardDigitalSigCert = 3582,
        PivCardKeyManCert = 3583,

        // PIV Biometric Fields
        PivCardFingerprints = 3584,
        PivCardIrisImages = 3585,

        // PIV card Printed Info Fields
        PivCardPiAgencyCardSN = 3586,
        PivCardPiEmplyeeAffil = 3587,
        PivCardPiIssuerID = 3588,
        PivCardPiOrgAffilLine1 = 3589,
        PivCardPiOrgAffilLine2 = 3590,

        // PIV Card PIN Usage Policy
        PivCardPinUsagePolicy = 3591,

        // PIV Sync Data
        PivCardPivDataChanged = 3592,

        //Operator Registration of an IDentity
        PivStatus = 3593,

        PivCardIsPivI = 3594,

        // Software fields
        SoftwareVersion = 3600,
        SoftwareMinimumControllerVersion = 3601,
        SoftwareMinimumHeadEndVersion = 3602,
        SoftwareMajorVersion = 3603,
        SoftwareMinorVersion = 3604,
        SoftwareBuildNumber = 3605,
        SoftwareReleaseNumber = 3606,
        SoftwareFileData = 3607,
        SoftwareModuleCount = 3608,
        SoftwareIsFTZ = 3609,
        SoftwareFTZManifest = 3610,

        // field device fields
        DeviceVersionFirst = 3650,
        /// <summary>
        /// DeviceVersionN equals DeviceVersionFirst + N − 1. For example, DeviceVersion3 is 3650 +
        /// 2 = 3652.
        /// </summary>
        DeviceVersion1 = 3650,
        DeviceVersion2 = 3651,
        DeviceVersion3 = 3652,
        DeviceVersion4 = 3653,
        DeviceVersion5 = 3654,

        DeviceSoftwareFirst = 3660,
        /// <summary>
        /// DeviceSoftwareN equals DeviceSoftwareFirst + N − 1, so DeviceSoftware2 is 3661.
        /// </summary>
        DeviceSoftware1 = 3660,
        DeviceSoftware2 = 3661,

        DeviceCustomSoftware = 3670,

        DeviceConfiguredVersion1 = 3680,
        DeviceConfiguredVersion2 = 3681,

        //Keypad specific
        KeypadReader = 3700,
        KeypadPinsMode = 3701,
        KeypadInactivityTimeout = 3702,
        KeypadBacklightOn = 3703,
        KeypadAlarmZones = 3704,
        KeypadInputs = 3705,

        // more field device fields
        FieldDeviceGbusAddress = 3706,

        // also keypad specific
        KeypadPINEntryTimeout = 3708,
        KeypadAlarmBeep = 3709,
        KeypadIsPinPad = 3710,
        KeypadDisplayAlarmZone = 3711,

        // more field device fields
        FieldDeviceAbusAddress = 3712,

        // Immunitee RAT fields
        DuressRAT = 3720,
        DuressRATSerial = 3721,
        DuressRATLED = 3722,
        DuressRATSiren = 3723,
        DuressRATButton = 3724,
        DuressRATAck = 3725,

        ZoneCountAccessZone = 3726,

        KeypadFenceZones = 3730,
        KeypadDisableDuringEntry = 3731,

        // dialer specific fields
        DiallerRedialAttempts = 3800,
        DiallerRedialInterval = 3801,
        DiallerUseNumber1 = 3802,
        DiallerNumber1 = 3803,
        DiallerDescription1 = 3804,
        DiallerUseNumber2 = 3805,
        DiallerNumber2 = 3806,
        DiallerDescription2 = 3807,
        DiallerUseNumber3 = 3808,
        DiallerNumber3 = 3809,
        DiallerDescription3 = 3810,
        DiallerUsePrefix1 = 3811,
        DiallerPrefix1 = 3812,
        DiallerSense1 = 3813,
        DiallerUsePrefix2 = 3814,
        DiallerPrefix2 = 3815,
        DiallerSense2 = 3816,     // Sense = Tone pulse or GGDiallerPulse
        DiallerDoPDTC = 3817,
        DiallerPDTCInterval = 3818,
        DiallerPERDRhythm = 3819,
        DiallerPERDTimeOfDay = 3820,
        DiallerPERDInterval = 3821,
        DiallerPERDStart = 3822,
        DiallerPERDSkip = 3823,
        DiallerACCT = 3824,
        DiallerMT = 3825,
        DiallerHSWait = 3826,
        DiallerTxAttempts = 3827,
        DiallerModemInit = 3828,
        DiallerModemChipset = 3829,
        DiallerBackup1 = 3830,   // ONLY USED IN REPLACEMENT ONLINE
        DiallerBackup2 = 3831,
        DiallerBackup3 = 3832,
        DiallerBackup4 = 3833,
        DiallerBackup5 = 3834,
        DiallerModemSpeaker = 3835,
        DiallerReadOutputs = 3836,
        DiallerAddOutputs = 3837,
        DiallerRemoveOutputs = 3838,
        DiallerLastDiallerFtfi = 3839,  // ONLY USED FOR REPLACEMENT ONLINE

        DiallingCCC = 3900,

        XYZEventGroup = 3901,

        DiallingCCCLabel = 3902,
        DiallingXYZLabel = 3903,

        // lift field
        LiftOfflineTimeout = 4000,
        LiftConfigurationString = 4001, // deprecated. C code tells us we don't need to configure lifts from the head end
        LiftAllProtocols = 4002,   // CATAPIArray of byte enums
        LiftProtocol = 4003,        // BYTE enum
        LiftProtocolName = 4004,

        // Macro fields

        AddMacroActions = 4050,
        RemoveMacroActions = 4051,
        ReadMacroActions = 4052,

        AddMacroTimes = 4053,
        RemoveMacroTimes = 4054,
        ReadMacroTimes = 4055,

        NextMacroTime = 4056,
        RemainingMacroTimes = 4057,
        AddMacroCommandLines = 4058,
        RemoveMacroCommandLines = 4059,
        ReadMacroCommandLines = 4060,
        MacroCommandLine = 4061,
        MacroUserAccount = 4062,
        MacroUserPassword = 4063,
        MacroConfirmation = 4064,
        MacroConfirmationText = 4065,
        RemoteReadMacroTimes = 4066,
        MacroUserStatus = 4067,
        MacroScheduleFrom = 4069,
        MacroScheduleUntil = 4070,
        MacroScheduleRepeats = 4071,
        MacroScheduleRepeatCount = 4072,
        MacroScheduleRepeatUnit = 4073,
        MacroScheduleWeekdayMask = 4074,
        MacroScheduleOperatorID = 4075,
        MacroScheduleWorkstationID = 4076,

        // Guard Tour

        CheckpointList = 4080,
        CheckpointListExpectedTime = 4081,
        CheckpointListTimeDeviation = 4082,
        CheckpointListLateTime = 4083,
        CheckpointListMustEnter = 4084,
        CheckpointStatusList = 4085,
        CheckpointSLExpectedTimeRange = 4086,
        CheckpointSLActualTime = 4087,
        CheckpointSLStatus = 4088,
        GuardTourGuard = 4089,
        GuardTourAccessGroup = 4090,

        NextCheckpoint = 4091, // ptr
        EventGuard = 4092, // pitemid
        EventGuardName = 4093, // string
        EventGuardTour = 4094, // pitemid
        EventGuardTourName = 4095, // string
        StartDateTime = 4096, // ctime for event

        CheckpointListGlobalID = 4097,
        CheckpointSLGlobalID = 4098,
        NextCheckpointGlobalID = 4099,
        /// <summary>
        /// CheckpointListMismatch shares 4100 with ServerHostName.
        /// </summary>
        CheckpointListMismatch = 4100,

        /// <summary>
        /// ReportGuardTourIncludeRelatedEvents, ReportGuardTourOperatorClubs and
        /// ReportGuardTourOperators reuse 4097–4099, the same numbers as CheckpointListGlobalID,
        /// CheckpointSLGlobalID and NextCheckpointGlobalID. Enum.ToString and Enum.GetName pick one
        /// of the names that share a value, so a logged or serialised name may not match the member
        /// that was written in the code.
        /// </summary>
        ReportGuardTourIncludeRelatedEvents = 4097, // boolean to indicate related events to be displayed
        ReportGuardTourOperatorClubs = 4098,
        ReportGuardTourOperators = 4099,

        // API Server Web Access fields
        ServerHostName = 4100,
        ServerPort = 4101,
        ServerUri = 4102,
        ServerResponseTimeout = 4103,
        ServerOfflineTimeout = 4104,
        ServerPublishInterval = 4105,
        ServerCertificate = 4106,
        ServerVersion = 4107,
        ServerVersionMajor = 4108,
        ServerVersionMinor = 4109,
        ServerVersionBuild = 4110,
        ServerLicenceNumber = 4111,
        ServerLicenceName = 4112,
        ServerDisabled = 4113,
        UnappliedChangeSets = 4114,
        ServerUnacceptedCertificate = 4115,
        CardholderLocationAggregation = 4116,
        ServerDisplayName = 4117,
        ServerRootDivisionID = 4118, // superceded by divisions; set-only
        EventAggregation = 4119,
        EventAggregationDateTime = 4120,
        EventAggregationStatus = 4121,
        Top6ChangeSetPendingReasons = 4122,

        ChangeSetSourceServerID = 4123,
        IsParentServer = 4124,
        ServerCommunicationType = 4125,
        ParentServerID = 4150,

        // FIDO Registration
        FidoCredentialID = 4200,
        FidoAuthenticatorAttestationID = 4201,
        FidoAuthenticatorVersion = 4202,
        FidoUserVerification = 4203,
        FidoKeyProtection = 4204,
        FidoMatcherProtection = 4205,
        FidoAttachmentHint = 4206,
        FidoTransactionConfirmationDisplay = 4207,
        FidoSignatureAlgorithm = 4208,
        FidoKeyID = 4209,
        FidoPublicKey = 4210,
        FidoPublicKeyFormat = 4211,
        FidoRegistrationCounter = 4212,
        FidoSignatureCounter = 4213,

        //Bluetooth Facilities
        BluetoothFacilityID = 4300,

        //FIDO
        FidoAppID = 4301,
        BluetoothFacilityName = 4302,
        BluetoothDefaultEnable = 4303,
        BluetoothDefaultTXPower = 4304,
        BluetoothDefaultManualConnectEnable = 4305,
        BluetoothDefaultManualPathLoss = 4306,
        BluetoothDefaultAutoConnectEnable = 4307,
        BluetoothDefaultAutoPathLoss = 4308,
        BluetoothDefaultAdvertiseReaderName = 4309,
        MobileConnectDefaultRequireSecondFactor = 4310,
        MobileConnectDefaultNFCEnabled = 4311,

        // Cloud
        CloudUrl = 4400, // Production Cloud Connection URL used by API and Proxy
        CloudRegion = 4401, // Site/Region data pulled from Cloud metadata for UI representation whether on prem or cloud
        CloudCustomUrl = 4402, // Dev Cloud Connection URL configurable by site preferences
        CloudUpdateUrl = 4403, // API / Proxy only. Update server URL derived usually from CloudUrl, however could be the CloudCustomUrl for Dev, or any other custom value for TEST or testing purposes
        CloudRegions = 4404,
        CloudCommunicationEnabled = 4405,
        CloudResponseTimeout = 4406,
        CloudOfflineTimeout = 4407,
        CloudInvitationExpiry = 4408,
        CloudDefaultCountryCode = 4409,
        CloudCountryCodes = 4410,
        CloudFacilityName = 4411,
        CloudClientCertificateThumbprint = 4412,
        CloudUseCustomProxy = 4413,
        CloudCustomProxyHost = 4414,
        CloudCustomProxyPort = 4415,
        CloudCustomProxyUsername = 4416,
        CloudCustomProxyPassword = 4417,
        CloudPurgeSiteData = 4418,

        // API Controller-Side Configuration
        ControllerApiNameOrIPAddress = 4500,
        ControllerApiIPAddress = 4501,
        ControllerApiPort = 4502,
        ControllerApiCertificate = 4503,
        ControllerApiSignedCertificate = 4504,
        ControllerApiCaCertificate = 4505,

        // event fields
        FirstEventField = 5000,

        /// <summary>
        /// EventDBID is the same value as FirstEventField (5000), the inclusive lower bound of the
        /// event field range.
        /// </summary>
        EventDBID = 5000,
        EventServerID = 5001,
        EventArrivalTime = 5002,
        EventFirstOccurrenceTime = 5003,
        /// <summary>
        /// EventOccurrenceTime is an alias of EventFirstOccurrenceTime (5003).
        /// </summary>
        EventOccurrenceTime = 5003,
        EventPriority = 5004,
        EventGroup = 5005,
        EventGroupName = 5006,
        EventType = 5007,
        EventTypeName = 5008,
        EventMessage = 5009,
        EventDetails = 5010,
        EventAlarmState = 5011,
        EventAlarmActive = 5012,
        EventAlarmHistory = 5013,
        EventHasSequence = 5014,
        EventOccurrenceCount = 5015,
        EventLastOccurrenceTime = 5016,
        EventSourceID = 5017,
        EventSource = 5018,
        EventSourceName = 5019,
        EventDivisionID = 5020,
        EventDivision = 5021,
        EventDivisionName = 5022,
        EventCardholderID = 5023,
        EventCardholder = 5024,
        EventCardholderName = 5025,
        EventZoneID = 5026,
        EventZone = 5027,
        EventZoneName = 5028,
        /// <summary>
        /// The three EventEntryZone members are aliases of EventZoneID, EventZone and EventZoneName
        /// (5026–5028). Converting any of these values back to text can return either name.
        /// </summary>
        EventEntryZoneID = 5026,
        EventEntryZone = 5027,
        EventEntryZoneName = 5028,
        EventExitZoneID = 5029,
        EventExitZone = 5030,
        EventExitZoneName = 5031,
        EventOperatorID = 5032,
        EventOperator = 5033,
        EventOperatorName = 5034,
        EventFTItemID = 5035,
        EventFTItem = 5036,
        EventFTItemName = 5037,
        EventFTItemTypeName = 5038,
        EventControllerID = 5039,
        EventPointIDs = 5040,
        EventPoints = 5041,
        EventCardNumber = 5042, // Deprecated
        EventFacilityCode = 5043, // Deprecated
        EventIssueLevel = 5045, // this is non-zero if there is a truncation, otherwise it's zero
        EventZoneCount = 5046,
        EventClass = 5047,
        EventAckCallback = 5048,
        EventAlarmCookie = 5049,
        EventForgetFloodStartTime = 5050,
        EventIsEscalated = 5051,
        EventClubID = 5052,
        EventClub = 5053,
        EventClubName = 5054,
        EventDatalogValue = 5055,
        EventAlarmInstructionID = 5056,
        EventOPCChangeMask = 5057,
        EventOPCActorID = 5058,
        EventIsAlarmActive = 5059,

        EventLongCardNumber = 5060,
        // Formatted string: use for rendering and search use cases.
        // example: idFacilityCode:5
        // example: idFacilityCode:5:98764
        // Do NOT use for sorting, numeric comparison or other computation
        EventLongCardNumberString = 5061,

        DeprecatedEventSourceGlobalID = 5062,
        DeprecatedEventDivisionGlobalID = 5063,
        DeprecatedEventCardholderGlobalID = 5064,
        DeprecatedEventClubGlobalID = 5065,
        DeprecatedEventEntryZoneGlobalID = 5066,
        DeprecatedEventExitZoneGlobalID = 5067,
        DeprecatedEventFTItemGlobalID = 5068,
        DeprecatedEventAlarmInstructionGlobalID = 5069,
        DeprecatedEventOperatorGlobalID = 5070,

        EventSourceAlarmZoneID = 5071,
        EventSourceAlarmZoneName = 5072,
        DeprecatedEventSourceAlarmZoneGlobalID = 5073,

        EventAlarmHistoryString = 5074,
        EventRelatedItemIDs = 5075,
        EventServerDisplayName = 5076,
        DeprecatedEventServerGlobalID = 5077,

        EventCameraNames = 5078,
        EventSourceCLSID = 5079,
        EventTargetID = 5080,
        EventTargetName = 5081,
        EventHasEventSourceCamera = 5082,
        DeprecatedEventRelatedItemGlobalIDs = 5083,
        EventAlarmNotePresets = 5084,
        EventSpecificAlarmNotePresets = 5085,

        EventLockerBankID = 5086,
        EventLockerBank = 5087,
        EventLockerBankName = 5088,
        EventLockerID = 5089,
        EventLocker = 5090,
        EventLockerName = 5091,
        EventDoorID = 5092,
        EventDoor = 5093,
        EventDoorName = 5094,

        /// <summary>
        /// LastEventField is the inclusive upper bound of the event field range, so 5000–5094
        /// covers 95 ids. It equals EventDoorName. An event field added above 5094 falls outside
        /// the range unless this value is raised with it.
        /// </summary>
        LastEventField = 5094,

        /// <summary>
        /// These EventCan values (5500–5506) are outside the FirstEventField–LastEventField range.
        /// </summary>
        EventCanView = 5500,
        EventCanComment = 5501,
        EventCanAcknowledgeWithComment = 5502,
        EventCanAcknowledge = 5503,
        EventCanProcessWithComment = 5504,
        EventCanProcess = 5505,
        EventCanForceProcess = 5506,

        SitePlanImage = 7000,
        SitePlanImageFormat = 7001,

        AddSiteItems = 7002,
        RemoveSiteItems = 7003,
        ReadSiteItems = 7004,

        SitePlanWithAlarm = 7005,
        ModifiedSiteItems = 7006,
        SitePlanSiteItemIDs = 7007,
        IconScaleFactorNum = 7008,
        IconScaleFactorDen = 7009,
        OriginalWindowWidth = 7010,
        OriginalWindowHeight = 7011,
        WindowScaleFactorNum = 7012,
        WindowScaleFactorDen = 7013,
        SitePlanBorderColour = 7014,
        SiteItemProxyIDs = 7015,
        SiteItemProxyData = 7016,
        SitePlanType = 7017,
        SitePlanConfigurationOpcUa = 7018,
        SitePlanConfigurationFTItemIDs = 7019,
        SitePlanConfigurationGlobalIds = 7020,
        SitePlanPaperSizePaperName_Deprecated = 7021,
        SitePlanPaperSize_Deprecated = 7022,
        SitePlanPaperSizePaperKind_Deprecated = 7023,
        SitePlanPaperSizePaperOrientation_Deprecated = 7024,
        SitePlanWidth = 7025,
        SitePlanHeight = 7026,
        ReadSiteItemData = 7027, // Read sub-fields of Site Plan Item Proxies.
        CanZoomAndPan_obsolete = 7028,
        SitePlanConfigurationIsFiltered = 7029,

        SiteItemProxyTypeCode = 7500,
        SiteItemProxySiteItem = 7501,
        SiteItemProxyVisible = 7502,
        SiteItemProxyCoreColor = 7503,
        SiteItemProxyCoreThickness = 7504,
        SiteItemProxyTransparency = 7505,
        SiteItemProxyFontFamily = 7506,
        SiteItemProxyFontStyle = 7507,
        SiteItemProxyFontSize = 7508,
        SiteItemProxyAlignment = 7509,
        SiteItemProxyTextContent = 7510,
        SiteItemProxyClickAction = 7511,
        SiteItemProxyCoordinates = 7512,
        SiteItemProxyDisplayOrder = 7513,
        SiteItemProxyIgnoreLocation = 7514,
        SiteItemProxyIgnoreLocationValue = 7515,
        SiteItemProxyFontColour = 7516,
        SiteItemProxyValueType = 7517,
        SiteItemProxyColourByThresholds = 7518,
        SiteItemProxyRelatedToItem = 7519,
        SiteItemProxyRelatedToItemAdd = 7520,
        SiteItemProxyRelatedToItemRemove = 7521,

        // Workstation Fields
        Hostname = 7600,
        Executable = 7601,
        ProcessType = 7602,
        WorkstationAddOperatorClubs = 7603,
        WorkstationRemoveOperatorClubs = 7604,
        WorkstationReadOperatorClubs = 7605,
        WorkstationRestriction = 7606,
        WorkstationAutoLogoff = 7607,
        LogonSchemes = 7609,
        CardRemovalTime = 7611,
        CardLogoffWarningTime = 7612,
        DisableWorkstationExit = 7613,
        WorkstationVMSDoor = 7614,
        WorkstationVMSReception = 7615,
        KioskDisableVirtualKeyboard = 7616,
        WorkstationAssignCardDoor = 7617,
        MailUserAgent = 7618,
        MailUserAgentType = 7619,
        LicenceGroup = 7620,
        WorkstationRegistrationCode = 7621,

        InsertionText = 7700,
        AlarmInstructionsMessage = 7800,
        AlarmInstructionsAudio = 7801,
        AlarmInstructionsAudioItem = 7802,
        AlarmInstructionsAudioAutoPlay = 7803,
        AlarmInstructionsAudioContinuous = 7804,
        AlarmInstructionsImage = 7805,
        AlarmInstructionsImageItem = 7806,
        AlarmInstructionsExecW = 7807,
        AlarmInstructionsExecWFile = 7808,
        AlarmInstructionsDisplayMessage = 7809,
        AlarmInstructionUrl = 7810,
        AlarmInstructionUseSpecificAlarmNotes = 7811,
        AlarmInstructionAlarmNotes = 7812,
        AlarmInstructionSpecificAlarmNotes = 7813,

        InputsA = 7900,      // From CATAPIInput
        InputsB = 7901,      // From CATAPIInput
        SupportedCardFormats = 7902,

        // Reader fields
        DoubleCardOverrideMode = 7950,
        ReaderPinIsUserCode = 7951, // Reader type mifare and pin is user code enabled. Bool
        UseCardSerialNumber = 7952, // Reader type mifare only. "user card serial number" is bool
        ReaderType = 7953, // SCROLLERTYPE
        EnhancedMifare = 7954, // Reader type mifare only. 
        ReaderCompetencies = 7955, // array of competencies that this reader requires
        ReaderAccessZones = 7956, // Array of access zones that this reader controls

        ReaderUserCodeNoDisarm = 7957, // Bool; if set and reader pin is user code, a valid PIN is treated as if it were a proximity card.

        AlarmWindowAlwaysOnTop = 8000,   // bool
        AlarmWindowAutoPopup = 8001,   // alarm desktop state
        AlarmWindowEnableEscalatedWindow = 8002,
        AlarmWindowLeaveEscalatedAlarmsInMain = 8003,
        AlarmWindowDenyAckProcessEscalated = 8004, 	// value indicating whether operator is deny to ack or process escalated alarms
        LogCardholderViewerSearches = 8005,

        GrantMode = 8050,
        EarlyInterventionTime = 8051,
        DoorZonePolicyItemID = 8052,
        RoleGroup1 = 8053,
        RoleGroup2 = 8054,
        EnteringSite = 8055,
        UpdateRoleholderLocation = 8056,
        InitialCreation = 8057,

        // card format line fields
        WGDABAFormat = 8100,
        CardNumberOffset = 8101,
        FacilityCode = 8102,
        WGDNumOfBits = 8103,
        WGDFirstBitToSumEven = 8104,
        WGDBitsToSumEven = 8105,
        WGDFirstBitToSumOdd = 8106,
        WGDBitsToSumOdd = 8107,
        WGDFirstBitFacility = 8108,
        WGDNumBitsFacility = 8109,
        WGDFirstBitCardNum = 8110,
        WGDNumBitsCardNum = 8111,
        WGDFirstBitIssue = 8112,
        WGDNumBitsIssue = 8113,
        WGDStartPINOffset = 8114,
        ABAMaxDigits = 8115,
        ABAMinDigits = 8116,
        ABAFirstDigitFacility = 8117,
        ABANumDigitsFacility = 8118,
        ABAFirstDigitCardNum = 8119,
        ABANumDigitsCardNum = 8120,
        ABAFirstDigitIssue = 8121,
        ABANumDigitsIssue = 8122,
        IssueOffset = 8123,

        // camera
        DVRType = 8200,
        DVRCameraUniqueID = 8201,
        DVRCameraDVRTypeFTItemID = 8202,
        DVRCameraBertMacAddressLSDW = 8203,
        OldDVRCameraBert = 8204,
        DVRCameraLiveModeHemispheric = 8205,
        DVRCameraStoredModeHemispheric = 8206,
        DVRCameraDefaultZalmelinPanoramic = 8207,

        // DVR Fields
        DVRTypeHostName = 8300,
        DVRTypeUserName = 8301,
        DVRTypePassword = 8302,
        DVRTypeStoredViewer = 8303,
        DVRTypeLiveViewer = 8304,

        // Event DVR Fields - Used for "linkage" events
        EventDVRSequenceData = 8306,  // an array of EventDVRSequenceData structures

        // archive verbs
        ArchiveLastGood = 8400,
        ArchiveLastTry = 8401,
        ArchiveLastResult = 8402,
        ArchiveStatus = 8403,
        ArchiveStartTime = 8404,
        ArchiveProgress = 8405,
        ArchiveCurrentDate = 8406,
        ArchiveArchivePaths = 8407,
        ArchiveRestorePaths = 8408,
        ArchiveAccountName = 8409,
        ArchiveAccountPassword = 8410,
        ArchiveScheduleStart = 8411,
        ArchiveScheduleInterval = 8412,
        ArchiveScheduleEnabled = 8413,
        ArchiveEventArchiveEnabled = 8414,
        ArchiveImageArchiveEnabled = 8415,
        ArchiveEventOnlineDays = 8416,
        ArchiveImageOnlineDays = 8417,
        ArchiveEventOnlineMegabytes = 8418,
        ArchiveImageOnlineMegabytes = 8419,

        // Schindler fields
        SchindlerIDServer = 8500,
        SchindlerIDThirdPartyInterfacePort = 8501,
        SchindlerIDCardType = 8502,
        SchindlerIDProfileNamePdf = 8503,
        SchindlerIDCompanyPdf = 8504,
        SchindlerIDDepartmentPdf = 8505,
        SchindlerIDBadgeNumber1Pdf = 8506,
        SchindlerIDBadgeNumber2Pdf = 8507,
        SchindlerIDBadgeNumber3Pdf = 8508,
        SchindlerIDServerIPAddress = 8509,
        SchindlerIDAllPdfs = 8510,
        SchindlerIDBadgeNumber1Pref = 8511,
        SchindlerIDBadgeNumber2Pref = 8512,
        SchindlerIDBadgeNumber3Pref = 8513,
        SchindlerIDBadgeNumberLength = 8514,
        SchindlerIDBadgeType = 8515,
        CardTypeSchindlerIDBadgeNumberFormat = 8580,
        // field ids continue to 8599

        // Lighting Control fields
        LightingControlOutputs = 8600,
        LightingControlCurrentVerb = 8601,
        LightingControlDefaultTime = 8602,
        LightingControlIgnoreGlobalSettings = 8603,
        LightingControlChildren = 8604,

        // Operator Club Membership
        OperatorClubMembershipClub = 8700,
        OperatorClubMembershipOperator = 8701,

        // Operator Club Division
        OperatorClubDivisionClub = 8702,
        OperatorClubDivisionDivision = 8703,

        // Operator Club Privilege
        OperatorClubPrivilegeClub = 8704,
        OperatorClubPrivilegePrivilege = 8705,

        // Operator Club Workstation
        OperatorClubWorkstationClub = 8706,
        OperatorClubWorkstationWorkstation = 8707,

        // Operator Club Member
        OperatorClubPersonalDataFieldClub = 8708,
        OperatorClubPersonalDataFieldPDF = 8709,
        OperatorClubPersonalDataFieldAccess = 8710,

        // Workstation Operator Club
        WorkstationOperatorClubWorkstation = 8711,
        WorkstationOperatorClubClub = 8712,

        // Club Member
        ClubPersonalDataFieldClub = 8713,
        ClubPersonalDataFieldPDF = 8714,

        // Club Access Zones
        ClubAlarmZoneClub = 8715,
        ClubAlarmZoneAlarmZone = 8716,

        PersonalDataListItemPDF = 8717,
        PersonalDataListItemText = 8718,

        IconSetStateIconSet = 8719,
        IconSetStateIndex = 8720,
        IconSetStateLegacyIcon = 8721,
        IconSetStateCoreColour = 8722,
        IconSetStateIcon = 8723,

        ANZCardType = 8800,
        CardTypeExpiryPeriod = 8801,
        CardTypePeriodBeforeExpiryCreateNewCard = 8802,

        //Read only
        YCSWebServiceAddress = 8810,

        //Read Only Interface
        Ycslanidpdf = 8811,
        YCSPhotoPDF = 8812,
        YCSANZCardTypeNEW = 8813,
        YCSANZCardTypeLSD = 8814,
        YCSANZCardTypeEXP = 8815,
        YCSANZCardTypeUPD = 8816,

        PollingInterval = 8817,
        RetryTime = 8818,
        ReportFrequency = 8819,
        ProxyAddress = 8820,
        ProxyUsername = 8821,
        ProxyPassword = 8822,
        CertificateName = 8823,

        //Read Writable 

        ANZAddCards = 8830,
        ANZRemoveCards = 8831,
        ANZSetCards = 8832,
        ANZReadCards = 8833,

        //Read Only/Settable through CLC
        ANZCardIssued = 8840,
        ANZCardStatus = 8841,


        //Temporary Cards
        TemporaryCardActivationOn = 8850,
        TemporaryCardActivationPeriod = 8851,

        TemplateUniqueIDPDF = 9000,
        TemplateImagePDF = 9001,
        TemplateOtherPDF = 9002,
        TemplateFieldsEditable = 9003,
        TemplatePDFsEditable = 9004,
        TemplateCardType = 9005,
        TemplateCreateNewCard = 9006,
        TemplateDefaultReason = 9007,
        TemplateOptionPrintEncode = 9008,
        TemplateOptionPrint = 9009,
        TemplateOptionEncode = 9010,
        TemplateUseCardTypeDates = 9011,
        TemplateFieldFonts = 9012,
        TemplatePDFFonts = 9013,

        //Intercom Station Fields
        IntercomSystemHostName = 9101,
        IntercomSystemNumActiveWorkstations = 9102,
        IntercomSystemSerialNumber = 9103,

        // Intercom Systems
        ISIntercomSystem = 9150,
        ISIntercomNumber = 9151,
        ISIntercomSerial = 9152,
        ISIntercomWorkstation = 9153,
        ISIntercomDoor = 9154,
        ISIntercomAcceptCalls = 9155,
        ISIntercomRecordEnabled = 9156,
        ISIntercomIsExitSide = 9157,

        IconSetAppliesTo = 9200,
        IconSetAppliesToName = 9201,
        LegacyIconImages = 9202,
        IconSetStateSetting = 9203,
        IconSetStateSettingEx = 9204,
        IconImagesArray = 9205,
        IconImages = 9206,

        RelatedZones = 9250,
        RelatedDoors = 9251,

        // Salto
        ServerName = 9252,
        SaltoServerIPAddress = 9253,
        OutgoingPort = 9254,
        IncomingPort = 9255,
        HoursOfAccess = 9256,
        HoursOf247Access = 9257,
        OfficePrivilege = 9258,
        AuditOnKey = 9259,
        WarnLowBattery = 9260,
        OverridePrivacy = 9261,
        AccommodationMode = 9262,

        OfficePrivilegeOrDefault = 9263,
        AuditOnKeyOrDefault = 9264,
        WarnLowBatteryOrDefault = 9265,
        OverridePrivacyOrDefault = 9266,
        AccommodationModeOrDefault = 9267,

        OfficePrivilegeDefault = 9268,
        AuditOnKeyDefault = 9269,
        WarnLowBatteryDefault = 9270,
        OverridePrivacyDefault = 9271,
        AccommodationModeDefault = 9272,

        //SALTO card access triplets
        SaltoAccessTriplets = 9273, // CATAPIArray of CATAPISaltoAccessTriplets
        SaltoAccessTripletsWithRemote = 9274, // CATAPIArray of CATAPISaltoAccessTripletsWithRemote
        ClubAddSaltoAccessTriplets = 9275,
        ClubRemoveSaltoAccessTriplets = 9276,
        SaltoAccessTripletClub = 9277, // Same as AccessTripletClub except that the privilege field is now invalid if there's a remote club (per spec)
        SaltoAccessTripletSchedule = 9278, // Same as AccessTripletSchedule
        SaltoAccessTripletAccessZone = 9279, // Same as AccessTripletAccessZone

        //ESD controller
        ESDRelay1 = 9280,
        ESDRelay2 = 9281,
        ESDRelay1OrDefault = 9282,
        ESDRelay2OrDefault = 9283,
        ESDRelay1Default = 9284,
        ESDRelay2Default = 9285,
        SaltoKeysetId = 9286,
        SaltoCommunicator = 9287,

        SaltoRealItemType = 9288,
        SaltoExtID = 9289,

        // Bulk Change
        BulkChangeAction = 9300,
        BulkChangeItemArray = 9301,
        BulkChangeIndividualItemArray = 9302,
        BulkChangeCollect = 9303,
        BulkChangeStatus = 9304,
        BulkChangePercent = 9305,
        BulkChangeLastResult = 9306,
        BulkChangeLastResultYes = 9307,
        BulkChangeLastResultNo = 9308,
        BulkChangeStatusText = 9309,
        BulkChangeLastResultText = 9310,
        BulkChangeShortSummaryText = 9311,

        // Bulk Change: Cardholder: Division
        BCDoDivision = 9350,
        BCDivision = 9351,

        //  Bulk Change: Cardholder: Alarm Zone
        BCDoAlarmZone = 9352,
        BCAlarmZone = 9353,

        // Bulk Change: Cardholder: Competency
        BCCDoCompetencies = 9400,
        BCCAddCompetency = 9401,
        BCCRemoveCompetency = 9402,
        BCCDoAddCompetency = 9403,
        BCCDoRemoveCompetency = 9404,

        // Bulk Change: Cardholder: CardholderRoles 
        BCCDoCardholderRoles = 9410,
        BCCAddCardholderRole = 9411,
        BCCRemoveCardholderRole = 9412,
        BCCDoAddCardholderRole = 9413,
        BCCDoRemoveCardholderRole = 9414,

        BCCRunInCardholderViewer = 9415, // boolean used for change type. "Run in viewer"
        BCCSelectionCriteria = 9416, // ":InstanceOf(FilterIndicator)" expect aggregation results within role change to be nonempty indicator of role holder distinguished name within any servers of current selection
        BCCSelectionCriteriaDescription = 9417, // string, description of selection criteria

        // Bulk Change: Cardholder: Authorised
        BCCDoAuthorised = 9500,
        BCCAuthorised = 9501,

        // Bulk Change: Cardholder: Personal Data
        BCCDoPersonalData = 9502,
        BCCPersonalDataField = 9503,
        BCCPersonalDataAction = 9504,
        BCCPersonalDataSearchValue = 9505,
        BCCPersonalDataNewValue = 9506,

        // Bulk Change: Cardholder: Cards
        BCCDoCards = 9507,
        BCCCardType = 9508,
        BCCIncrementIssue = 9509,
        BCCChangeCardEnabled = 9510,
        BCCNewCardEnabled = 9511,
        BCCChangeCardType = 9512,
        BCCNewCardType = 9513,
        BCCChangeCardStart = 9514,
        BCCCardStart = 9515,
        BCCChangeCardStop = 9516,
        BCCCardStop = 9517,

        // Bulk Change: Cardholder: Access
        BCCDoAddAccess = 9518,
        BCCAddAccess = 9519,
        BCCDoRemoveAccess = 9520,
        BCCRemoveAccess = 9521,
        BCCDoRemoveAllAccess = 9522,

        // Bulk Change: Cardholder: Personal Data Notify
        BCCPersonalDataNotify = 9523,
        BCCPersonalDataReplacePDF = 9524,

        //Bulk Change: Cardholder: Cards
        BCCRemoveCard = 9525,

        // Bulk Change: Cardholder: Mobile Credentials
        BCCDoMobileCredentials = 9526,
        BCCMobileCredentialEmailPDF = 9527, // Email available for invitations to this credential
        BCCMobileCredentialMobilePDF = 9528, // Mobile Number available for invitations to this credential
        BCCCardState = 9529,
        BCCMobileCredentialsAction = 9530, // Action to perform: resend invitations, revoke credentials or set card state; string representing named CATAPIEnum from BULKCHANGECARDHOLDERACTION_MOBILECREDENTIALSACTION
        BCCSetCardState = 9531,

        // Bulk Change Cardholder: Cards: Lockers 
        BCCDoLockersAssignment = 9532,
        BCCLockerAssignmentMode = 9533, // string, set must be present; Optionally AssignByFirstAvailable or AssignBySelection; read returns value used for the action verb executed
        BCCLockerSelectionMode = 9534,  // string, if present must be Add to set selections or Set to replace selections; The default is read only so get returns value used for the action verb executed e.g. either append or replace
        /// <summary>
        /// BCCDoLockersLockerBank (9537) is listed before 9535 and 9536. Lookups go by value, so
        /// the order of the lines does not matter.
        /// </summary>
        BCCDoLockersLockerBank = 9537, // CATAPIArray of pFTIDs of CATAPILockerBanks for assign lockers  
        BCCLockerAssignmentOption = 9535, // not used-read only optional string non array, possible values by getfields are 'Keep Existing','Reassign','Enable','Disable','Give Up' but meanings currently unclear
        BCCLockerUntilTime = 9536,  // read only eg. "2019-01-01 23:59"
        BCCLockerBanks = 9538,

        BCOverrideControllerSoftware = 9550,

        BCCPExcludedCardholders = 9580,
        BCCPLastModifiedTimePeriod = 9581,
        BCCPLastModifiedTimePeriodCount = 9582,
        BCCPLastAccessedTimePeriod = 9583,
        BCCPLastAccessedTimePeriodCount = 9584,

        // external system interface
        ExternalSystemApi = 9600,
        ExternalEventSourceID = 9602,
        EventSourceAccessZone = 9603,
        EventSourceAccessZoneID = 9604,
        ExternalSystemItemOutputsAdd = 9605,
        ExternalSystemItemOutputsRead = 9606,
        ExternalSystemItemOutputsRemove = 9607,
        ExternalSystemItemEventTriggerString = 9608,
        ExternalSystemItemTriggerTags = 9609,
        ExternalSystemItemReflectOutputs = 9610,
        ExternalSystemItemReflectOutputsInverted = 9611,
        ExternalSystemItemConfig = 9612,
        ExternalSystemIdentitySameAs = 9613,
        ExternalSystemID = 9614,
        ExternalSystemType = 9615,
        ExternalSystemTypeID = 9616,
        ExternalSystemConfig = 9617,
        ExternalSystemTypes = 9618,
        ExternalSystemItemConfigType = 9619,
        EventSourceAccessZoneName = 9620,
        ControllerResidentPluginTypes = 9621,
        PluginIsControllerResident = 9622,

        //bacnet fields
        BACnetPort = 9680,
        BACnetDeviceID = 9681,
        BACnetReadMethod = 9682,
        BACnetPollingRate = 9683,
        BACnetObjectType = 9684,
        BACnetDataType = 9685,
        BACnetObjectInstance = 9686,
        BACnetLogEvent = 9687,
        BACnetEventMsg = 9688,
        BACnetEventGroup = 9689,
        BACnetSetStatus = 9690,
        BACnetStatusText = 9691,
        BACnetLogEvent2 = 9692,
        BACnetEventMsg2 = 9693,
        BACnetEventGroup2 = 9694,

        // interlock fields
        InterlockSetting = 9700,
        InterlockDoors = 9701,
        InterlockExceptions = 9702,    // For Quad-readers

        // interlock triplets
        InterlockTripletDoor = 9710,
        InterlockTripletOutput = 9711,
        InterlockTripletDisabled = 9712,

        // interlock exceptions
        InterlockExceptionDoor1 = 9720,
        InterlockExceptionDoor2 = 9721,

        // new interlock fields
        DoorInterlockAddresses = 9722,
        InterlockGroups = 9723,

        // OLM Controller fields
        OLMEnabled = 9800,
        OLMNumOfDoors = 9801,
        Olmucf = 9802,
        OLMFacilityCode = 9803,
        OLMDoor1PushButton = 9804,
        OLMDoor2PushButton = 9805,

        GbusUriType = 9806, //URI types; 1 = Ethernet to GBus(DEFAULT), 2 = Replacement Ethernet to GBus, 3 = Direct GBusUSB, 4 = Statically Set COMport to GBus; This is used together with: CATAPIURI.SupportedSchemes.     Bit 1 = Ethernet (gbus), Bit 2 = Replacement Ethernet Protocol, Bit 3 = GBus USB, Bit 4 = GBus set COM port
                            //LogicBlock Fields
        LogicBlockInputs = 9900,
        LogicBlockRules = 9901,
        LogicBlockUnknownRule = 9902,
        LogicBlockTimingMode = 9903,
        LogicBlockTimingMaximumOn = 9904,
        LogicBlockTimingPulseDuration = 9905,
        LogicBlockTimingPulseOffTime = 9906,
        LogicBlockTimingDelayedOff = 9907,
        LogicBlockTimingDelayedOn = 9908,
        LogicBlockTimingClearedByFTItem = 9909,
        LogicBlockOutputs = 9910,
        LogicBlockInvertedOutputs = 9911,
        LogicBlockStateMapping = 9912,

        SyncCompleteOutput = 10000,

        // Enterprise data interface
        EnterpriseDataInterfaceType = 10100,
        EnterpriseDataInterfaceReadAllConfig = 10101,
        EnterpriseDataInterfaceSetConfigValue = 10102,
        EnterpriseDataInterfaceRemoveConfigValue = 10103,
        EnterpriseDataInterfaceRemoveConfigSection = 10104,
        EnterpriseDataInterfaceMode = 10105,
        EnterpriseDataInterfaceRunRequested = 10106,
        EnterpriseDataInterfaceLastAttempt = 10107,
        EnterpriseDataInterfaceLastRun = 10108,
        EnterpriseDataInterfaceInfo1 = 10109,
        EnterpriseDataInterfaceInfo2 = 10110,
        EnterpriseDataInterfaceRunState = 10111,
        EnterpriseDataInterfaceStopRequested = 10112,
        /// <summary>
        /// ReadSectionMin and ReadSectionMax bound an inclusive block of 85 ids (10115–10199).
        /// </summary>
        EnterpriseDataInterfaceReadSectionMin = 10115,
        EnterpriseDataInterfaceReadSectionMax = 10199,

        OperatorClubLoginIsSitePlanOnly = 10200,
        OperatorClubLoginSitePlanDBID = 10201,

        ClubKeypadUnsetTime = 10250,	// time after which non-alarm-zone-specific commands will be "unset" on a keypad
        ClubKeypadSchedule = 10251,

        InputGetsTested = 10252,
        PeriodicTestEnabled = 10253,
        TestPostponeDays = 10254,
        TestModeTimeout = 10255,
        MaskTestDuration = 10256,
        ZoneIsTestable = 10257,
        ZonePrearmOutputs = 10258,
        MustActivateDuringPrearm = 10259,

        CardholderHistory = 10300,
        CardholderHistoryServer = 10301,
        CardholderHistoryWorkstation = 10302,
        CardholderHistoryOperator = 10303,
        CardholderHistoryTime = 10304,
        CardholderHistoryChangeType = 10305,
        CardholderHistoryUpgraded = 10306,
        CardholderHistoryApplyResult = 10307,
        CardholderHistoryItemTypeId = 10308,
        CardholderHistoryItemTypeName = 10309,
        CardholderHistoryItemData = 10310,
        CardholderHistoryFields = 10311,

        // ASL Fields
        AlarmTransmitterEncrypt = 10400,
        AlarmTransmitterSendTimeout = 10401,
        AlarmTransmitterSendAttempts = 10402,
        AlarmTransmitterKey = 10403,
        AlarmTransmitterBandSet = 10405,
        AlarmTransmitterRx0Use = 10420,
        AlarmTransmitterRx1Use = 10421,
        AlarmTransmitterRx2Use = 10422,
        AlarmTransmitterRx0IpAddress = 10425,
        AlarmTransmitterRx1IpAddress = 10426,
        AlarmTransmitterRx2IpAddress = 10427,
        AlarmTransmitterRx0IpPort = 10430,
        AlarmTransmitterRx1IpPort = 10431,
        AlarmTransmitterRx2IpPort = 10432,
        AlarmTransmitterRx0Transport = 10435,
        AlarmTransmitterRx1Transport = 10436,
        AlarmTransmitterRx2Transport = 10437,
        AlarmTransmitterRx0AcctID = 10445,
        AlarmTransmitterRx1AcctID = 10446,
        AlarmTransmitterRx2AcctID = 10447,
        AlarmTransmitterRx0UsePoll = 10450,
        AlarmTransmitterRx1UsePoll = 10451,
        AlarmTransmitterRx2UsePoll = 10452,
        AlarmTransmitterRx0PollIntvl = 10455,
        AlarmTransmitterRx1PollIntvl = 10456,
        AlarmTransmitterRx2PollIntvl = 10457,
        AlarmTransmitterProtocol = 10460,
        AlarmTransmitterAuthenticate = 10461,
        AlarmTransmitterUsername = 10462,
        AlarmTransmitterPassword = 10463,
        CardholdersInAccessZone = 10500,
        DoorsInAccessZone = 10501,
        RemoteCardholderAccessInAccessZone = 10502,
        CardholderAccessInAccessZone = 10503,
        ZoneLocationMonitoringStatus = 10504,

        DependentZoneCountZones = 10550, //Dependent zone count depencency list; The dependent zone must have Dependent Zone Count on
        DoorDuressDeniesAccess = 10600, //If duress triggered will prevent cardholder passing

        //Fire Marshall fields
        FMReadDoors = 10700,
        FMAddDoors = 10701,
        FMRemoveDoors = 10702,
        FMReadEntryZones = 10703,
        FMAddEntryZones = 10704,
        FMRemoveEntryZones = 10705,
        FMReadExitZones = 10706,
        FMAddExitZones = 10707,
        FMRemoveExitZones = 10708,
        FMReadAccessGroups = 10709,
        FMAddAccessGroups = 10710,
        FMRemoveAccessGroups = 10711,

        FMFilterItemType = 10718,
        FMConsecShiftMessage = 10719,
        FMInterShiftMessage = 10720,
        FMShiftLengthMessage = 10721,

        FMAccessGroupsMode = 10722,

        FMForceExit = 10723,

        //Regulated Zone
        RZCompetency = 10724,
        RZGraceTime = 10725,
        RZActivityPeriod = 10726,
        RZCalendarPeriod = 10727,
        RZRegulatedZoneKind = 10728,
        RZCompetencyGraceTime = 10729,
        RZViolationMessage = 10730,

        RZTravelMode = 10731,

        //Regulated zone FM relations
        FMReadRegZones = 10732,
        FMAddRegZones = 10733,
        FMRemoveRegZones = 10734,
        FMRegulatedZoneRelationRegulatedZone = 10735,
        FMRegulatedZoneRelationRelatedItem = 10736,
        FMRegulatedZoneAccessZoneRegulatedZone = 10737,
        FMRegulatedZoneAccessZoneAccessZone = 10738,
        FMRegulatedZoneRelationRelationType = 10739,
        FMAddRemoteRelation = 10740,
        FMRemoveRemoteRelation = 10741,
        FMGenerateEvents = 10742,
        FMExplicitZones = 10743,
        RZShiftStartTime = 10744,
        RZShiftEndTime = 10745,
        RZBreakTime = 10746,
        RZShiftTimeEnabled = 10747,
        RZZoneBreakRules = 10748,
        RZActivityPeriodString = 10749,
        RZShiftTimeRangeString = 10750,
        RZCalendarPeriodString = 10751,
        RZBreakTimeString = 10752,
        RZExpectedShiftTime = 10753,
        RZReadAccessGroupsIncluded = 10754,
        RZAddAccessGroupsIncluded = 10755,
        RZRemoveAccessGroupsIncluded = 10756,
        RZReadAccessGroupsExcluded = 10757,
        RZAddAccessGroupsExcluded = 10758,
        RZRemoveAccessGroupsExcluded = 10759,
        
        // Software Modules
        SoftwareModuleFirst = 11000,
        /// <summary>
        /// The software module blocks are 100 apart: module 11000, type 11100, file name 11200,
        /// size 11300. Each First member is the base of its block.
        /// </summary>
        SoftwareModuleTypeFirst = 11100,
        SoftwareModuleFileNameFirst = 11200,
        /// <summary>
        /// SoftwareModuleFileName1 is the same value as SoftwareModuleFileNameFirst. FileNameN
        /// equals 11200 + N − 1.
        /// </summary>
        SoftwareModuleFileName1 = 11200,
        SoftwareModuleFileName2 = 11201,
        SoftwareModuleSizeFirst = 11300,

        //Display Controller Application

        // Logon screen configuration
        SessionLogonCredential1 = 12000,
        CheckboxChecked = 12001,
        DisplayAlarmsInSystem = 12002,
        SessionLogonCredential2 = 12003,
        ShowDisplayAlarmZoneStatus = 12004,
        ShowEntryDelayCountdown = 12005,

        //Alarm list configuration
        AlarmListUseDefaults = 12006,
        AlarmListAcknowledgeOnDisarm = 12007,
        AlarmListMinPriority = 12008,
        ArmingFailedMessage = 12009,
        ArmingUseDefaults = 12010,
        TerminalMimicItems = 12011,
        TerminalMimicLabels = 12012,
        ShowMimicPanelOnIdle = 12013,

        // Alarm list configuration
        AlarmListViewAcknowledgedOnDisarm = 12014,

        // Screen six configuration
        ShowDisplayAlarmZoneEntryDelay = 12015,
        ShowDisplayAlarmZoneExitDelay = 12016,
        DisplayIsolatedInputs = 12017,
        TerminalFenceControllers = 12018,

        TerminalIdleImageUseDefaults = 12019,
        TerminalShowIdleImage = 12020,
        TerminalIdleImage = 12021,
        TerminalIdleImageName = 12022,
        TerminalIdleImageID = 12023,

        TerminalActionScreenName = 12024,
        TerminalActions = 12025,

        OutputActionsLabel = 12026,
        OutputActionAvailableToAll = 12027,
        OutputActionSortOrder = 12028,

        FailedLogonAttempt = 12029,
        SubsequentFailedLogonAttempt = 12030,
        EnableTerminalLockOut = 12031,

        RepeatedLogonUseDefaults = 12032,
        OutputActions = 12033,

        // alarm viewer configuration
        AlarmListAlarmZoneExceptions = 12034,
        AlarmListMembershipClub = 12035,
        AlarmListMembershipAlarmZone = 12036,

        // fields that are referred to as data not fields
        OPCZoneCount = 500007,

        // datalog fields
        DataLogFlags = 510000,

        // tw sensor regular fields
        FenceZones = 510001,
        NumFenceZones = 510002,

        // (regular and go slow) fencing controller field
        PulseInterval = 510050,
        PowerLevel = 510051,
        SynchronisationSource = 510052,
        LowBatteryLevel = 510053,
        GoSlowPulseInterval = 510054,
        GoSlowOnMainsFail = 510055,
        GoSlowMainsFailDelay = 510056,
        GoSlowBatteryLevel = 510057,
        StopBatteryLevel = 510058,
        DataLogEarthVoltageInterval = 510059,
        DataLogEarthVoltageChange = 510060,
        DataLogBatteryVoltageInterval = 510061,
        DataLogBatteryVoltageChange = 510062,
        EarthAlertVoltageLowLevel = 510063,
        EarthAlertVoltageHighLevel = 510064,
        EarthAlertPulseCount = 510065,
        RelayExpanderExists = 510066,
        DataLogEarthVoltageIntervalEnabled = 510067,
        DataLogEarthVoltageChangeEnabled = 510068,
        DataLogBatteryVoltageIntervalEnabled = 510069,
        DataLogBatteryVoltageChangeEnabled = 510070,

        GoSlowPowerLevel = 510071,
        SyncMicroDelay = 510072,

        // more low power fields
        LowFeelPowerLevel = 510073,
        TestBatteryLevel = 510074,

        // high temperature fields
        HighTemperatureOutput = 510075,
        HighTemperatureLevel = 510076,
        VeryHighTemperatureLevel = 510077,
        CriticalTemperatureLevel = 510078,
        DataLogTemperatureInterval = 510079,
        DataLogTemperatureChange = 510080,
        DataLogTemperatureIntervalEnabled = 510081,
        DataLogTemperatureChangeEnabled = 510082,

        // new battery power-saving fields
        BatterySaveMode = 510083,

        // controller service mode
        EnableServiceMode = 510084,

        // 540 field settings
        EnableInternalBatteryBypass = 510085,  // bypass battery use for internal batteries; set-only
        EnableHVPlusMode = 510086,   // controlling electrificaiton controller HV+ mode; set-only

        // data log fields
        DataLogFenceVoltageInterval = 510100,
        DataLogFenceVoltageChange = 510101,

        // fence alert fields
        FenceWarningVoltageLowLevel = 510102,
        FenceWarningVoltageHighLevel = 510103,
        FenceWarningVoltagePulseCount = 510104,
        FenceAlertVoltageLowLevel = 510105,
        FenceAlertVoltageHighLevel = 510106,
        FenceAlertVoltagePulseCount = 510107,

        // data log fields
        DataLogFenceVoltageIntervalEnabled = 510108,
        DataLogFenceVoltageChangeEnabled = 510109,

        // low-feel detection fields
        MonitoringAlarmKeypads = 510110,
        FenceWarningLowFeelLowLevel = 510111,
        FenceWarningLowFeelHighLevel = 510112,
        FenceAlertLowFeelLowLevel = 510113,
        FenceAlertLowFeelHighLevel = 510114,
        FenceVoltage = 510115,
        FenceZoneAlarmZoneId = 510116, // The alarm zone ID is which the input group is assigned
        FenceZoneReflectOutputsOff = 510117,
        FenceZoneReflectOutputsHighVoltage = 510118,
        FenceZoneReflectOutputsLowFeel = 510119,
        FenceZoneReflectOutputsHighVoltagePlus = 510120,
        FenceVoltageStatus = 510121,

        // Monitored mode fields
        MonitoredOfflineTMO = 510200,
        MonitoredBerts = 510201,

        // Legacy Morpho Fingerprint Data
        MorphoWaveBiometricId = 510280, //CATAPIFingerprints; The Wave biometric ID (between 0 and 65535) for the primary fingerprint enrolment.  If no fingerprint enrolment is present this value will be 0.
        MorphoWaveBiometricDuressId = 510281, //CATAPIFingerprints; The Wave biometric ID (between 0 and 65535) for the duress fingerprint enrolment.  If no duress fingerprint enrolment is present this value will be 0.
        MorphoWaveMainFingers = 510282, //CATAPIFingerprints; The indexes of the fingers enrolled for the primary fingerprint.  If no fingerprint is enrolled, this list will be empty.
        MorphoWaveDuressFingers = 510283, //CATAPIFingerprints; The indexes of the fingers enrolled for the duress fingerprint.  If no duress fingerprint is enrolled, this list will be empty.
        MorphoWaveUnusedFingers = 510284, //CATAPIFingerprints; Finger indexes that have not have fingerprint data enrolled.  If have enrolled duress fingerprint this will be all indexes that not used by the indexes above.  If no duress enrolled all indexes except main index will be included.

        // Morpho fields
        BiometricTechnology = 510300,  // EBIOMETRICTECHNOLOGIES
        BiometricType = 510301,       // EMORPHOBIOMETRICTYPES
        BiometricIPAddress = 510302,   // string
        BiometricIPPort = 510303,     // int
        MorphoBiometricId = 510304,   // Duress bit already masked off
        MorphoBiometricDuressId = 510305,   // Duress bit already masked off
        MorphoReaderDatabaseId = 510306,
        BiometricTypeID = 510307,   // dbid of biometric type
        MorphoFirstFinger = 510308,   // exposed only because set fields replace and will delete enrollments otherwise
        MorphoSecondFinger = 510309,   // exposed only because set fields replace and will delete enrollments otherwise
        MorphoFirstDuressFinger = 510310, // exposed only because set fields replace and will delete enrollments otherwise
        MorphoSecondDuressFinger = 510311, // exposed only because set fields replace and will delete enrollments otherwise
        MorphoMainFingers = 510312,
        MorphoDuressFingers = 510313,
        CardholderReadSagemReaders = 510314, // read only the list of IDs
        MorphoReaderState = 510316,  // seems to be readable at arbitrary times
        MorphoReaderResponse = 510317,
        BiometricReaderReadClubs = 510318,   // in case they want to get it from the reader for the cardholder
        MorphoSaveFingerprints = 510319,   // biometric type thing
        MorphoAllowOperatorOverride = 510320,   // biometric type thing
        MorphoStartingSector = 510321,
        MorphoMifareKeyA = 510322,
        MorphoFalseAcceptanceRate = 510323,
        MorphoAuthenticationMode = 510324,
        MorphoAutoSynchronisation = 510325,
        MorphoPollEnabled = 510326,   // for Reader 4032
        MorphoPollTime = 510327,   //  "   "   "
        MorphoDisplayNames = 510328,   //  "   "   "
        MorphoAlwaysRequestPIN = 510329,   //  "   "   "
        BiometricCardFinger1ID = 510330,  // DEPRECATED. WILL PROBABLY BE REMOVED
        BiometricCardFinger2ID = 510331,  // DEPRECATED. WILL PROBABLY BE REMOVED
        BiometricCardFingerType = 510332,  // BIOMETRIC_CARD_FINGER_TYPES;  DEPRECATED. WILL PROBABLY BE REMOVED
        BiometricCardFingerprint1MatchingScore = 510337,
        BiometricCardFingerprint2MatchingScore = 510338,
        MorphoMainFingersGlobalID = 510339,
        MorphoDuressFingersGlobalID = 510340,

        MorphoFingerprintMatching = 510341,  // FINGERPRINT_MATCH_DEVICE; string enum in CATAPIEnum on the Head End, lowercase string on the reader itself
        MorphoMatchingThreshold = 510342,   // INT;  if this is updated on a client, controller etc, the equivalent must be updated on the Head End too otherwise the Head End will get in a loop of set-deleting and get-downloading the fingerprint
        MorphoReaderTamperLevel = 510343,   // MORPHO_TAMPER_LEVEL enum
        MorphoFingerprintCaptureType = 510344,   // FINGERPRINT_CAPTURE_TYPE enum
        BiometricCardFingerprint1FVPMinutiae = 510345,  // Archived_FVTECHNOLOGIES
        BiometricCardFingerprint2FVPMinutiae = 510346,  // Archived_FVTECHNOLOGIES
        MorphoFVPStartingSector = 510347,  // Archived_FVTECHNOLOGIES
        MorphoFingerprintMode = 510348,  // MORPHO_READER_FINGERPRINT_MODE enum
        EncryptCommunications = 510349,
        MorphoSigningCertificate = 510350,  // String
        MorphoConnectionMode = 510351,  // MORPHO_CONNECTION_MODE enum
        EnableWebServer = 510352,  // BYTE
        EnableUSBScripts = 510353,  // BYTE
        EnableAdminMenu = 510354,  // BYTE
        SendEncyptionKeysViaNetwork = 510355,  // BOOL
        MorphoReaderCommState = 510356,  // EMORPHOREADERCOMMSTATES
        BiometricSecurePort = 510357,  // INT; port for the secure server
        DisplayDateTime = 510358,   // byte enum 
        MorphoLegacySigningCertificate = 510359,   // String
        MorphoPrevSigningCertificates = 510360,   // String
        MorphoMifareKeyAMasked = 510363,
        MorphoDesfireKeyMasked = 510364,
        /// <summary>
        /// MorphoWiegandOutputFormat is 524200, far outside the 5103xx Morpho numbering around it.
        /// </summary>
        MorphoWiegandOutputFormat = 524200,

        /// <summary>
        /// MorphoDesfireKey (510399) closes the Morpho block just below the GPU fields at 510400.
        /// </summary>
        MorphoDesfireKey = 510399,   // BYTE

        // 540 GPU fields
        GPURATEnabled = 510400,  // BOOL
        GPUEnableOutput = 510401,  // Item output setting
        GPUActiveInput = 510402,  // Item input pFTID
        GPUAirlines = 510403,  // Array of airline settings

        // Card Fields
        BiometricCardFingerprintMinutiaeStart = 510442,  // CATAPIFingerprints
        /// <summary>
        /// Finger N minutiae equals BiometricCardFingerprintMinutiaeStart + N − 1, for N from 1 to
        /// 8. For example, finger 5 is 510442 + 4 = 510446.
        /// </summary>
        BiometricCardFingerprint1Minutiae = 510442,  // CATAPIFingerprints
        BiometricCardFingerprint2Minutiae = 510443,  // CATAPIFingerprints
        BiometricCardFingerprint3Minutiae = 510444,  // CATAPIFingerprints
        BiometricCardFingerprint4Minutiae = 510445,  // CATAPIFingerprints
        BiometricCardFingerprint5Minutiae = 510446,  // CATAPIFingerprints
        BiometricCardFingerprint6Minutiae = 510447,  // CATAPIFingerprints
        BiometricCardFingerprint7Minutiae = 510448,  // CATAPIFingerprints
        BiometricCardFingerprint8Minutiae = 510449,  // CATAPIFingerprints
        BiometricCardFingerprintMinutiaeEnd = 510449,  // CATAPIFingerprints for fixed size allocation < 512

        FingerprintCompressedMinutiaeStart = 510450,  // CATAPIFingerprints
        /// <summary>
        /// The eight compressed-minutiae ids run 510450–510457. They start right after the card
        /// minutiae block ends at 510449.
        /// </summary>
        Fingerprint1CompressedMinutiae = 510450,  // CATAPIFingerprints
        Fingerprint2CompressedMinutiae = 510451,  // CATAPIFingerprints
        Fingerprint3CompressedMinutiae = 510452,  // CATAPIFingerprints
        Fingerprint4CompressedMinutiae = 510453,  // CATAPIFingerprints
        Fingerprint5CompressedMinutiae = 510454,  // CATAPIFingerprints
        Fingerprint6CompressedMinutiae = 510455,  // CATAPIFingerprints
        Fingerprint7CompressedMinutiae = 510456,  // CATAPIFingerprints
        Fingerprint8CompressedMinutiae = 510457,  // CATAPIFingerprints
        FingerprintCompressedMinutiaeEnd = 510457,  // CATAPIFingerprints for fixed size allocation < 512

        BiometricCardFingerprintQualityStart = 510458,  // CATAPIFingerprints
        /// <summary>
        /// The eight quality ids run 510458–510465. Finger N is 510458 + N − 1.
        /// </summary>
        BiometricCardFingerprint1Quality = 510458,  // CATAPIFingerprints
        BiometricCardFingerprint2Quality = 510459,  // CATAPIFingerprints
        BiometricCardFingerprint3Quality = 510460,  // CATAPIFingerprints
        BiometricCardFingerprint4Quality = 510461,  // CATAPIFingerprints
        BiometricCardFingerprint5Quality = 510462,  // CATAPIFingerprints
        BiometricCardFingerprint6Quality = 510463,  // CATAPIFingerprints
        BiometricCardFingerprint7Quality = 510464,  // CATAPIFingerprints
        BiometricCardFingerprint8Quality = 510465,  // CATAPIFingerprints
        BiometricCardFingerprintQualityEnd = 510465,  // CATAPIFingerprints for fixed size allocation < 512

        FingerprintFingerStatusStart = 510466,  // CATAPIFingerprints
        /// <summary>
        /// The eight finger status ids run 510466–510473. Finger N is 510466 + N − 1.
        /// </summary>
        Fingerprint1FingerStatus = 510466,  // CATAPIFingerprints
        Fingerprint2FingerStatus = 510467,  // CATAPIFingerprints
        Fingerprint3FingerStatus = 510468,  // CATAPIFingerprints
        Fingerprint4FingerStatus = 510469,  // CATAPIFingerprints
        Fingerprint5FingerStatus = 510470,  // CATAPIFingerprints
        Fingerprint6FingerStatus = 510471,  // CATAPIFingerprints
        Fingerprint7FingerStatus = 510472,  // CATAPIFingerprints
        Fingerprint8FingerStatus = 510473,  // CATAPIFingerprints
        FingerprintFingerStatusEnd = 510473,  // CATAPIFingerprints for fixed size allocation < 512

        BiometricCardFingerTypeStart = 510474,  // CATAPIFingerprints
        /// <summary>
        /// The eight finger type ids run 510474–510481. Together the five blocks form one unbroken
        /// run from 510442 to 510481.
        /// </summary>
        BiometricCardFinger1Type = 510474,  // CATAPIFingerprints
        BiometricCardFinger2Type = 510475,  // CATAPIFingerprints
        BiometricCardFinger3Type = 510476,  // CATAPIFingerprints
        BiometricCardFinger4Type = 510477,  // CATAPIFingerprints
        BiometricCardFinger5Type = 510478,  // CATAPIFingerprints
        BiometricCardFinger6Type = 510479,  // CATAPIFingerprints
        BiometricCardFinger7Type = 510480,  // CATAPIFingerprints
        BiometricCardFinger8Type = 510481,  // CATAPIFingerprints
        BiometricCardFingerTypeEnd = 510481,  // BYTE for fixed size allocation < 512

        TemplateAppliesToItemTypeName = 510500,  // ftime
        TemplateXMLData = 510501,        // binary; String converted to bytes

        //Doors & Visitor Management
        VisitPlannedReception = 510600,  // pointer: DEPRECATED - moved to reception item type in 8.80
        VisitRegisteredBy = 510601,  // pointer: Registered By Operator
        VisitRegistrationTime = 510602,
        VisitVisitorType = 510603,  // pointer: Visitor Type
        VisitStatus = 510604,  // byte: status
        VisitHosts = 510605,  // array: Host/Host
        VisitHostsAdd = 510606,
        VisitHostsUpdate = 510607,

        VisitVisitors = 510609,  // array: Visitor/Hosts
        VisitVisitorsAdd = 510610,
        VisitVisitorsUpdate = 510611,
        VisitVisitorsRemove = 510612,
        VisitVisitorsUpdateStatusCard = 510613,  // automated two part
        VisitVisitorsAddActions = 510614,
        VisitVisitorsAddAccessGroups = 510615,
        VisitVisitorsRemoveAccessGroups = 510616,  // list of access groups visitors' cardholders should be added/removed from when encoded onto cards
        VisitAccessGroups = 510617,  // array: access groups that visitor cardholders should be added to when encoded
        VisitAccessGroupsAdd = 510618,
        VisitAccessGroupsRemove = 510619,

        VisitBadgeText = 510620,
        VisitTourGroupSize = 510621,  // int: urrent group size
        VisitMeetingLocation = 510622,  // string
        VisitTourGroupName = 510623,  // string
        VisitHostNotified = 510624,
        VisitScheduledStartTime = 510625,  // scheduled start time
        VisitScheduledEndTime = 510626,  // scheduled end time
        VisitMeetingWith = 510627,  // string; generated and constrained to the first value of pFTID names from Visit Hosts

        // Competency
        CompetencyId = 510700,  // string; The competency ID shown to the Sysops
        CompetencyWarningPeriod = 510701,  // number
        CompetencyWarningPeriodType = 510702,  // number
        CompetencyDefaultAccess = 510703,       // bool
        CompetencyDefaultExpiryType = 510704,  // byte
        CompetencyDefaultExpiry = 510705,  // string
        CompetencyMissingMessage = 510706,  // string
        CompetencyMissingFeedbackDelay = 510707,  // number
        CompetencyExpiredMessage = 510708,  // string
        CompetencyExpiredFeedbackDelay = 510709,  // number
        CompetencyExpiryWarningMessage = 510710,  // string
        CompetencyExpiryWarningDelay = 510711,  // number

        AddCardholderCompetencies = 510712,  // array: add new competencies
        RemoveCardholderCompetencies = 510713,  // array: remove competencies
        SetCardholderCompetencies = 510714,  // array: replace competencies
        CardholderCompetencies = 510715,  // array: raw competency dbids
        CardholderCompetencyExpiry = 510716,
        CardholderCompetencyIsDisabled = 510717, // boolean: Serialised access
        CardholderCompetencyEnablementDate = 510718, // ctime representing the access enablement date
        CardholderCompetencyFieldOverrideFlags = 510719,  // ulong: Field overrides, used only for activation date
        CardholderCompetencyAllowedAccess = 510720,  // bool: value override for "AllowAccess"
        CardholderCompetencyExpiryDisplay = 510721,  // string: Value for the override, displayed to the operator
        CardholderCompetencyEnablementDateDisplay = 510722,  // string: Value for the activation date, displayed to the operator

        // Competency join fields
        CardholderCompetencyComments = 510723,
        CardholderCompetencyCardholderID = 510724,  // pFTID
        CardholderCompetencyGlobalID = 510725,  // GlobalID
        CardholderCompetencyCompetencyID = 510726,  // pFTID
        CardholderCompetencyEnablementStatus = 510727, // Serialised access

        // Operator Club Competency
        OperatorClubCompetencyClub = 510728,
        OperatorClubCompetencyCompetency = 510729,
        OperatorClubCompetencyAccess = 510730,

        CardholderCompetenciesAll = 510731,  // CATAPIArray of pitemids; used for the all-competency pseudo field; should not be writeable
        CardholderCompetency = 510732, // Add-only: pointer: competency item to add to a cardholder's competencies
        CardholderCompetencyStatus = 510733, // byte; Output-only field for listing cardholder competency status
        CompetencyUseDefaultMessages = 510734, // bool: Use default competency messages
        CompetencyReadControllers = 510735, // array: controllers to which this competency is downloaded
        CompetencyEnableExpiryNotifications = 510736, // bool: Competency will create a notification email in the outbox on this log no days before the credential expires

        CardholderCompetencyIsDuplicate = 510737, // boolean: Output-only field which checks if a cardholder competency record already exists
        // End Competency Fields

        // Notification filter fields
        NotifyEnableEventPriority = 510751,
        NotifyEventPriority = 510752,
        NotifyOnlyEscalated = 510753,
        NotifyIncludeAllSources = 510754,
        NotifyEventSources = 510755,
        NotifyEventGroups = 510756,
        NotifyEventTypes = 510757,
        NotifyEventSourcesAdded = 510758,
        NotifyEventSourcesRemoved = 510759,
        NotifyEventGroupsAdded = 510760,
        NotifyEventGroupsRemoved = 510761,
        NotifyEventTypesAdded = 510762,
        NotifyEventTypesRemoved = 510763,
        NotifyEventSourcesIncludingDescendants = 510764,
        NotifyIncludeRestorals = 510765,

        // Viewer fields
        DisplayOrder = 510801,
        NavPanelDock = 510802,
        DefaultDepth = 510803,
        ViewerContract = 510805,
        NavTileContract = 510806,
        ViewerSize = 510807,
        NavPanelConfiguration = 510810,
        Panels = 510812,
        AllowNavPanelExpansion = 510813,
        DisplayViewerOnEvent = 510814,
        RequestedAlarmToDisplay = 510830,
        ItemOperatorGroups = 510860,
        ViewerAddOperatorGroups = 510861,
        ViewerRemoveOperatorGroups = 510862,
        ViewerOperatorGroupViewer = 510863,
        ViewerOperatorGroupGroup = 510864,

        // Role fields
        RoleCardExpiryWarnings = 511000,
        RoleCompetencyExpiryWarnings = 511001,
        RolePersonalEvents = 511003,

        // Mifare site key fields
        MifareSiteKey = 511050,
        SiteUsesMifarePlusSL3 = 511051,
        EncodeAtMifarePlusSL3 = 511052,
        ReadableMifareSiteKey = 511053,
        KeyLoadMode = 511054,
        UseDefaultMifareSiteKey = 511055,
        CardTechEnforcement = 511056,
        MifareClassicKey = 511057,
        SiteKeyVersionNumber = 511059,
        RequireProximityCheck = 511062,
        ReadableMifareClassicSiteKey = 511063,

        NotifyEnable = 511100, // Bool - Whether the tuple should be enabled on this filter
        NotifyFrom = 511101, // dock time - The time from which the tuples should be active
        NotifyTo = 511102, // dock time - The time until which the tuples should be active
        NotifyFilters = 511103, // CATAPIArray - the filters contained by this programmed notifications item
        NotifyFiltersAdded = 511104, // CATAPIArray - Filters to be added to a notification
        NotifyFiltersRemoved = 511105, // CATAPIArray - Filters to be removed from a notification
        NotifyFiltersChanged = 511106, // CATAPIArray - Array containing information about filters to be changed in a notification
        ActiveNotifyFilters = 511107, // Bool - Get resource determine whether the notification filter is currently active
        NotifyCouldAck = 511108, // Bool - Get resource; whether this operator could acknowledge this filter with the correct privileges (does not calculate for each event, but for resources used internally, in GetField its not evaluated at all and always returns true)

        NotifyTupleGlobalID = 511150, // GlobalID - The global ID of the role responsible for the notifications
        NotifyTupleFilter = 511151, // pFTID - The item ID of the search filter
        NotifyTupleSchedule = 511152, // pFTID - The item ID of the notification handling schedule
        NotifyTupleEnabled = 511153, // Bool - Whether the tuple should be enabled on this filter
        NotifyTupleMethod = 511154, // byte - The method that the user is to be notified by

        //Role Responsibilities for Responsible for fields that aren't included in Cardholder Roles
        CardholderRoles = 511200, // CATAPIArray - Which role groups are assigned to a cardholder (where the cardholder is the role holder); if aggregation or get-field api's, then CNotificationAddressTuple under CATAPIArrayElements
        CardholderRolesAdded = 511201, // CATAPIArray of CNotificationAddressTuple - list of roles responsibilities to be granted (where the cardholder is the role holder)
        CardholderRolesRemoved = 511202, // CATAPIArray - existing roles responsibilities to be revoked (where the cardholder is the role holder)
        CardholderRolesChanged = 511203, // CATAPIArray - existing roles responsibiilities to be modified; can only be used to change role group (where the cardholder is the role holder)
        CardholderRolesResponsibleFor = 511204, // CATAPIArray - Roleholders assigned to this role group in responsible for field 
        CardholderRolesAll = 511205, // CATAPIArray - Roleholders assigned to the same role group in either the roles or responsible for field 
        CardholderRolesResponsibleForAdded = 511206, // CATAPIArray - list of role holders to be granted responsibility membership for this roleholder (where the cardholder is the role itself)
        CardholderRolesResponsibleForRemoved = 511207, // CATAPIArray - existing responsibility memberships to be revoked (where the cardholder is the role itself)
        CardholderRolesResponsibleForChanged = 511208, // CATAPIArray - existing responsibility memberships to be modified; can only be used to change role group (where the cardholder is the role itself)

        RoleTupleGlobalID = 511250, // GlobalID - The global ID of the role responsible for the notifications
        RoleTupleRole = 511251, // pFTID - The item ID of the role that notifications will be send to
        RoleTupleCardholder = 511252, // pFTID - The item ID of the role holder that will receive a notification from that role
        RoleTupleRoleCardholder = 511253, // pFTID - The item ID of the role holder that will receive a notification from that role

        // OSDP 
        Volume = 511300,
        Led = 511301,
        DeviceSerial = 511302,
        AllHBusDevicesWithSerialNumbers = 511303,
        HBUSReaderCardDataRate = 511304, // HBUS_READER_CARD_DATA_RATE
        HBUSReaderPIVAuthMode = 511305, // HBUS_READER_PIV_AUTH_MODE; Set to poor quality flag a fingerprint scan attempt is treated as a no-template event
        HBUSDownloadProgress = 511306,
        HBUSDownloadTotal = 511307,
        HBUSDownloadOccuring = 511308,

        HBUSReaderBLEEnabled = 511309,
        HBUSReaderBLEAdvertiseReaderName = 511310,
        HBUSReaderBLEAutoConnect = 511311,
        HBUSReaderBLEAutoPathLoss = 511312,
        HBUSReaderBLEManualPathLoss = 511313,
        HBUSReaderBLETXPower = 511314,
        HBUSReaderBLEManualConnect = 511315,
        HBUSReaderBLEUseSiteDefault = 511316,

        HBUSReaderMobileConnectRequireSecondFactor = 511317,
        HBUSReaderBLEActionOutputs = 511318,
        HBUSReaderMobileConnectNFCEnabled = 511319,

        // Discovery Chain Command
        DevicesOnPortUnknown = 511330,
        DevicesOnControllerPortOne = 511331,
        DevicesOnControllerPortTwo = 511332,
        DevicesOnPluginPortOne = 511333,
        DevicesOnPluginPortTwo = 511334,
        DevicesOnPluginPortThree = 511335,
        DevicesOnPluginPortFour = 511336,
        DevicesOnPluginPortFive = 511337,
        DevicesOnPluginPortSix = 511338,
        DevicesOnPluginPortSeven = 511339,
        DevicesOnPluginPortEight = 511340,
        DevicesOnPluginModule = 511350,
        DevicesOnPluginModulePorts5To8 = 511351,
        DevicesOnPluginModuleUpperSlots = 511352,

        LocalBusUnitDerivative = 511370,

        // Document Fields

        Self = 511400,        // pointer - document itself
        AddChild = 511401,    // create new document with this document as parent

        ReadDoorEnableCrdType = 511500, // array: Card Type allowed override
        AddDoorEnableCrdType = 511501, // array: Card Type allowed override
        RemoveDoorEnableCrdType = 511502, // array: Card Type allowed override

        ReadDoorDisableCrdType = 511503, // array: Card Type disabled override
        AddDoorDisableCrdType = 511504, // array: Card Type disabled override
        RemoveDoorDisableCrdType = 511505, // array: Card Type disabled override

        DisableCardByPeriod = 511506, // BOOL: Switch Enable Card By Period
        CreateCardDisabled = 511507, // BOOL: Enabled switch when create a new card.
        CardTypePeriod = 511508, // FTIME: Time period for the enable card 

        ReaderUseKeyPressesAsCardNumber = 511600, // Boolean; If true, (Mifare Only) with PIN support off, any key presses are considered part of the card number
        ReaderKeypressCardFacilityCode = 511601, // uint16 FacilityCode to use for cardnumber from prox token+pin OR prox token without pin support enabled
        ReaderKeypressCardIssueLevel = 511602, // uint16 Issue level to use for cardnumber from prox token+pin OR prox token without pin support enabled

        ASICCardType = 511700,
        ASICIssuingBody = 511701,
        ASICAddCards = 511702,
        ASICRemoveCards = 511703,
        ASICReadCards = 511704,
        ASICSetCards = 511705,
        SurfaceIsMetal = 511710, // BOOL: Is this device surface mount to metal?
        CanReadMifare = 511711, // BOOL: Is this device able to read mifare?
        CanRead125 = 511712, // BOOL: Does this device have 125Khz provx section?
        HasSam = 511713, // BOOL: Does this device have a SAM?
        HasDualBuzzer = 511714, // BOOL: Does this device support dual buzzer commands?
        HasBle = 511715, // BOOL: Does this device support Bluetooth?
        FastCSNMode = 511716,

        BiometricTypeDBID = 511800, // uint32 The DB ID for this biometric type (ffor sagem)
        ReservedSagemBiometricId = 511801, // uint32 The ID for the reserved template. Can be 0 or 65535 (0xFFFF) depending on how the cards are configured.
        BiometricTypeAllowSaveFingerprints = 511802, // Bool indicating if the reader should be able to write the fingerprint template to a card.

        // Visitor Management
        VisitorCardNumber = 511810, // string; Card number string within the Card Number format for use during Enrolment
        ReceptionDefaultVisitorType = 511811,

        // ASIC data fields
        ASICIssued = 511900, // String ctime
        ASICCardStatus = 511901, // byte ToString()
        ASICCreationTime = 511902, // String ctime
        ASICIssuedTime = 511903, // String ctime
        ASICLastStatusChangeTime = 511904, // String ctime
        EnableNetworkBasedKeyUpdate = 511910, // byte; defaults to enable for new bert configurations
        BertUnitPartNumber = 511911,
        DetectedDevices = 511912,
        TextWeight = 511913,
        StatusBertUnitPartNumber = 511914,
        ChildParentDevices = 511915, //The legacy serialisation path to get devices by their parents
        HBusDeviceParent = 511916,

        // operator overridable challenge arguments
        EditableChallengePDFSelection = 512000,

        //lift additions

        LiftCarFloorArrangement = 512900,
        LiftCarEffectiveFloors = 512901,

        //UKGP, multicar lifts

        LiftCarHLIConfig = 512902,

        FloorArrangementFloors = 512920,

        // fuel pump system
        BertFuelPumpSystem = 513000,
        CardholderFuelPumpNozzles = 513020, // CATAPIArray of CATAPIFuelPumpNozzle dbids
        CardholderFuelQuantitySoftLimit = 513021, // int; soft limit in gallons
        CardholderFuelQuantityHardLimit = 513022, // int; hard limit in gallons

        FuelPumpReadReaders = 513060,
        FuelPumpAddReaders = 513061,
        FuelPumpRemoveReaders = 513062,
        FuelPumpNumber = 513063, // int; unit number used by the physical pump system
        FuelPumpNozzles = 513064, // CATAPIArray of CATAPIFuelPumpNozzle; nozzles installed on this pump
        FuelPumpAccessZone = 513065, // pFTID of a CATAPIAccessZone; access zone to release when the pump is available
        FuelPumpOdometerTimeout = 513066, // int; timeout between pulses before the transaction is to be considered stale
        FuelPumpDeliveryTimeout = 513067, // int; timeout to wait for fuel to be delivered after nozzle is lifted
        FuelPumpPINEntryTimeout = 513068, // int; timeout to wait for the driver to enter their PIN after card is swiped
        FuelPumpCardSwipeTimeout = 513069, // int; timeout to wait for the driver to swipe their card to use the fuel pump
        FuelPumpSystemConfigurationString = 513080, // string; string to concatenate to the T-Log protocol producing the full T-Log configuration command
        PumpOfflineTimeout = 513081, // lastseen timeout before sending mail + event; default 24 hours
        /// <summary>
        /// This marks the top of the fuel pump block that starts at 513000. The software module
        /// fields resume at 513210.
        /// </summary>
        FuelPumpIntegrationReservedMax = 513200,

        // software module fields
        SoftwareModuleNamesList = 513210,
        SoftwareMasks = 513211,
        SoftwareFTZTarget = 513212,

        HBUSTautWireSensorConfig = 513500,  // Configuration of individual sensor
        HBUSTautWireSensorStatus = 513501,  // Current reading of individual sensor
        HBUSTautWireNumber = 513502,   // Bus Address of individual sensor
        TautWireGroups = 513503,  // Tautwire Event Groups for pickup from AESDK
        ConfiguredHBUSTautWireSensors = 513504,   // List the sensors connected to the HBUS for pickup from AESdk
        HBUSTautWireSensorTension = 513505,   // present temperature in C
        WireTypeID = 513506,   // DBID
        AllWireTypes = 513507,   // For ErrorMessages?
        SpringTypeID = 513508,   // DBID
        AllSpringTypes = 513509,   // For ErrorMessages?
        FenceLength = 513510,   // SENSEDIMENSION
        FenceBayWidth = 513511,   // SENSEDIMENSION
        FenceSpringCount = 513512,  // read only, number of springs, numbers the springs from number with the lowest physical address
        FenceAttackDeflection = 513513,   // RADIANT
        HBUSTautWireDownloadPartNumber = 513514,   // Latest part number from the controller
        TWSensorVersion = 513515,   // Latest version number from the TW
        TensionHighThreshold = 513516,   // Threshold Value
        TensionLowThreshold = 513517,   // Threshold Value
        TemperatureRangeHigh = 513518,   // Threshold Value
        TemperatureRangeLow = 513519,   // Threshold Value
        TensionRangeOffset = 513520,   // Threshold Value
        WorstCaseTensionIncrease = 513521,  // Predicted tension increase
        BertPrepopulated = 513600,  // Indicates that the controller was created by the cad factory
        AlarmZonePrepopulated = 513601,  // Indicates that the alarm zone was created by the cad factory
        HBUSTautWireSensorConfigPrepopulated = 513602,  // Indicates that the tw sensor was created by the cad factory
        HBUSTautWireSensorStatusPrepopulated = 513603,  // Indicates that the tw sensor was created by the cad factory

        /// <summary>
        /// Each trailing comment in this block gives the same value in hex, then in decimal.
        /// </summary>
        TypeNameID = 523220,             // 0x5A508, 523220
        PluginModuleOverlayState = 523225, // 0x5A50D, 523225
        Bus1OverlayState = 523226, // 0x5A50E, 523226
        Bus2OverlayState = 523227, // 0x5A50F, 523227
        PluginBus1OverlayState = 523228, // 0x5A510, 523228
        PluginBus2OverlayState = 523229, // 0x5A511, 523229
        PluginBus3OverlayState = 523230, // 0x5A512, 523230
        PluginBus4OverlayState = 523231, // 0x5A513, 523231
        PluginBus5OverlayState = 523232, // 0x5A514, 523232
        PluginBus6OverlayState = 523233, // 0x5A515, 523233
        PluginBus7OverlayState = 523234, // 0x5A516, 523234
        PluginBus8OverlayState = 523235, // 0x5A517, 523235
        /// <summary>
        /// Bus1CanBeDisabled is base + 1 and Bus2CanBeDisabled is base + 2. PluginBusNCanBeDisabled
        /// is base + 2 + N, so PluginBus3CanBeDisabled is 523240 + 5 = 523245.
        /// </summary>
        BusCanBeDisabledBaseField = 523240, // 0x5A520, 523240
        Bus1CanBeDisabled = 523241, // 0x5A521, 523241
        Bus2CanBeDisabled = 523242, // 0x5A522, 523242
        PluginBus1CanBeDisabled = 523243, // 0x5A523, 523243
        PluginBus2CanBeDisabled = 523244, // 0x5A524, 523244
        PluginBus3CanBeDisabled = 523245, // 0x5A525, 523245
        PluginBus4CanBeDisabled = 523246, // 0x5A526, 523246
        PluginBus5CanBeDisabled = 523247, // 0x5A527, 523247
        PluginBus6CanBeDisabled = 523248, // 0x5A528, 523248
        PluginBus7CanBeDisabled = 523249, // 0x5A529, 523249
        PluginBus8CanBeDisabled = 523250, // 0x5A52A, 523250
        /// <summary>
        /// This block uses the same layout from base 523260. For example, PluginBus8CanBeEnabled is
        /// 523260 + 10 = 523270.
        /// </summary>
        BusCanBeEnabledBaseField = 523260, // 0x5A53C, 523260
        Bus1CanBeEnabled = 523261, // 0x5A53D, 523261
        Bus2CanBeEnabled = 523262, // 0x5A53E, 523262
        PluginBus1CanBeEnabled = 523263, // 0x5A53F, 523263
        PluginBus2CanBeEnabled = 523264, // 0x5A540, 523264
        PluginBus3CanBeEnabled = 523265, // 0x5A541, 523265
        PluginBus4CanBeEnabled = 523266, // 0x5A542, 523266
        PluginBus5CanBeEnabled = 523267, // 0x5A543, 523267
        PluginBus6CanBeEnabled = 523268, // 0x5A544, 523268
        PluginBus7CanBeEnabled = 523269, // 0x5A545, 523269
        PluginBus8CanBeEnabled = 523270, // 0x5A546, 523270
        ReadDoorCardholder = 523300, // Array of cardholder pitemids
        AddDoorCardholder = 523301, // Array of cardholder pitemids
        RemoveDoorCardholder = 523302, // Array of cardholder pitemids
        RezoneEventsMode = 523303, // toggle genvevents on rezone events

        // Restricted Car Selection
        RCSReadDoors = 524001,
        RCSAddDoors = 524002,
        RCSRemoveDoors = 524003,
        RCSReadAccessGroups = 524004,
        RCSAddAccessGroups = 524005,
        RCSRemoveAccessGroups = 524006,
        RCSReadCompetencies = 524007,
        RCSAddCompetencies = 524008,
        RCSRemoveCompetencies = 524009,
        RCSSchedule = 524030, // Pitemid
        RCSNumExpectedBadges = 524031, // INT
        RCSNumToSelect = 524032, // INT
        RCSAccessGroupOption = 524033, // BYTE
        RCSCompetencyOption = 524034, // BYTE
        RCSPostSelectionCompetencyAction = 524035, // BYTE
        RCSLimitSelectionsOption = 524041, // BYTE
        RCSLimitSelectionsDuration = 524042, // Number of seconds
        RCSLimitSelectionsToCount = 524043, // BYTE
        RCSForcedSelectionOption = 524045, // BYTE
        RCSForcedSelectionDuration = 524046, // Number of seconds
        RCSCalendar = 524050, // pitemid
        RCSSelectionTimeout = 524051, // int
        RCSEnableChallengeModeOption = 524061, // BYTE
        RCSChallengeUponSelectionOption = 524062, // BYTE
        RCSAutoChallengeWhenNotSelected = 524063, // BOOL - enable this challenged person is disable from entering next time
        /// <summary>
        /// RCSReservedMax closes the 524001–524100 block. The RCS values added later sit at 545700
        /// and above.
        /// </summary>
        RCSReservedMax = 524100,

        // PivCard Fields
        PivCardInitValidationTime = 524150,
        PivCardValidationInterval = 524151,
        PivCardIssuingCAs = 524152,
        AllTrustedRootCertNames = 524153,
        PivCardTrustedRootCertNames = 524154,
        PivCardValidationIssuerSigCerts = 524155,
        PivCardCertPolicies = 524156,
        PivCertValidationOptions = 524157,
        PivCardFacialImagePdf = 524158,
        PivCardRegEnableCertValidation = 524159,
        PivCardRegCertValidationOptions = 524160,
        PivCardRegEnableFingerprintCheck = 524161,
        PivCardRegReadClubs = 524162,
        PivCardRegAddClubs = 524163,
        PivCardRegRemoveClubs = 524164,
        PivCardEkuPolicies = 524165,
        PivCardOcspResponders = 524166,
        PivCardUseOcspOnly = 524167,

        ReadSiteItemCameras = 524250, // CATAPIArray of dbid
        AddSiteItemCameras = 524251, // CATAPIArray of dbid
        RemoveSiteItemCameras = 524252, // CATAPIArray of dbid
        SetSiteItemCameras = 524253, // CATAPIArray of dbid
        SiteItemCameraCamera = 524254, // FTID
        SiteItemCameraSortOrder = 524255, // uint32

        // Car Park
        CarParkGroupCompetency = 524300, // PItemID of Car Park Group
        CarParkGroupCompetencyUpdateOption = 524301, // BYTE CATAPICarParkGroupCompetencyUpdateOption
        CarParkGroupFreeParkingDuration = 524302, // UGV: Number of seconds
        CarParkGroupChargedParkingDuration = 524303, // UGV: Number of seconds
        CarParkGroupCreditsToDeduct = 524304, // int
        CarParkGroupCreditWarnThreshold = 524305, // int
        CarParkReadDoors = 524350,
        CarParkAddDoors = 524351,
        CarParkRemoveDoors = 524352,
        CarParkAllowQueue = 524353, // BOOL
        CarParkMaxQueue = 524354, // int
        CarParkMaxTimeInQueue = 524355, // UGV: Number of seconds
        CarParkSections = 524356,
        CarParkSpaces = 524357,
        CarParkExemptAccessGroups = 524358,
        CarParkAddExemptAccessGroups = 524359,
        CarParkRemoveExemptAccessGroups = 524360,
        CarParkRelationCarPark = 524361,
        CarParkRelationRelatedItem = 524362,
        CarParkRelationRelationType = 524363,
        CarParkAddRemoteRelation = 524364,
        CarParkRemoveRemoteRelation = 524365,
        CarParkLayoutToken = 524366,
        CarParkRaiseOverallocationAlarm = 524367,
        CardholderCompetencyCredits = 524370, // Available parking credits
        SetCardholderCompetencyCredits = 524371, // Set the total current credits. Set credits = -1 to indicate unlimited credits.
        CardholderCompetencyHasLimitedCredit = 524372, // Bool to indicate that the credit value is anlimited.
        CardholderCompetencyCurrentCredit = 524373, // Current competency credit from cardholdercompetency
        EventDeductedCardholderCompetencyCredits = 524390, // Integer.  The calculated number of credits to be deducted for event CardholderDeductedCardholderCompetencyCredits.  Only valid for this event type.
        EventParkingDuration = 524391, // UGV Integer.  Duration of Car Park parking in seconds.  Only relevant for Carpark events.
        PrepayCarParkingReservedMax = 524399,

        // Card Formatting
        AllowReprint = 524410, // Bool: Allow reprinting of cards
        AllowReEncode = 524411, // Bool: Reencoding of cards is prevented

        CardTypeCardIssueLevelMustMatchDefault = 524412,
        WriteCAD = 524413,

        // Bookable Resources
        BookableResourceReadActions = 524450,
        BookableResourceAddActions = 524451,
        BookableResourceRemoveActions = 524452,
        BookableResourceReadBookings = 524453,
        BookableResourceAddBookings = 524454,
        BookableResourceUpdateBookings = 524455,
        BookableResourceRemoveBookings = 524456,
        BookableResourceEnabled = 524457,
        StartedBookings = 524458,
        NextBookings = 524459,
        LastBooking = 524460,
        BookableResourceOverrideState = 524461,
        BookableResourceOverrideUntil = 524462,
        BookingOverrideManager = 524470,
        BookableResourceReservedMax = 524499,

        // cardholder card presnetation
        CardTypeSelectionType = 524520,
        SelectedCardTypes = 524521,
        FilterPDF = 524522,
        FilterPDFValues = 524523,
        OverviewPDFID = 524524,

        // action on access
        DoorEntryActions = 524600,
        DoorEntryTimePDFs_NO_LONGER_USED = 524601,  //ATAPIArray of CATAPILDefaultAndSpecificValuesBool
        DoorExitActions = 524602,
        DoorExitTimePDFs_NO_LONGER_USED = 524603,  //ATAPIArray of CATAPILDefaultAndSpecificValuesBool
        ActionItem = 524620,
        ActionValue = 524621,
        ActionDelayString = 524622,
        AccessTimeFormatString = 524623,
        ActionType = 524624,
        ActionOnAccessReservedMax = 524699,

        // Zone Dual Auth
        ZoneDualAuthTypeForFirstCard = 524700,
        ZoneDualAuthTypeForSecondCard = 524701,

        //Enhanced dual auth
        ZoneDualAuthType = 524702, //AC-10319: Enhanced dual auth
        /// <summary>
        /// ZoneDualAuthEnhancedReservedMax is 542749, one below AlcolizerReadCompetencies (542750).
        /// </summary>
        ZoneDualAuthEnhancedReservedMax = 542749,

        // alcolizer field
        AlcolizerReadCompetencies = 542750,
        AlcolizerAddCompetencies = 542751,
        AlcolizerRemoveCompetencies = 542752,
        AlcolizerReadDoors = 542753,
        AlcolizerAddDoors = 542754,
        AlcolizerRemoveDoors = 542755,
        AlcolizerPassThreshold = 542756,
        BertAlcolizer = 542757,
        AlcolizerCompetencyExpirySec = 542758,
        AlcolizerCompetencyExpiryString = 542759, // UGV;
        AlcolizerReadCompetenciesWithExpiry = 542760, // UGV;
        AlcolizerSetCompetencies = 542761,
        /// <summary>
        /// This marks the top of the alcolizer block, 542750–542799.
        /// </summary>
        AlcolizerReservedMax = 542799,

        // non-bert controller integrations - Schlage
        BertSchlageDevices = 542800,
        BertSchlageDevices2 = 542801,
        SchlageDeviceRS485Address = 542810,
        SchlageDeviceLowDoor = 542811,
        SchlageDeviceHighDoor = 542812,
        SchlagePIMSchlageDoors = 542813,
        RSIDeviceType = 542814,
        RS485Bus = 542815,
        SchlageDeviceWOR = 542816,
        SchlageDeviceItem = 542880,

        SchlageIntegrationReservedMax = 542899,

        // non-bert controller integrations - ControllerIntegration
        HardwareVariant = 542930,
        TerminalOfflineTimeout = 542931,

        // Non-Bert controller integration - OSDP
        BertOSDPDevices = 543000,
        BertOSDPDevices2 = 543001,
        OSDPDeviceAddress = 543010, // Modal Dialog
        OSDPAccessModeMappingSecureNoPin = 543020,
        OSDPAccessModeMappingSecurePin = 543021,
        OSDP1BaudRate = 543022,
        OSDP2BaudRate = 543023,
        OSDPMasterKey = 543024,     // No GetField(), only SetFields can use it
        OSDPUseSecureChannel = 543025,
        OSDPDeviceItem = 543080,    // Direct access, not actually a field, means the field grid element is interactive, use QueryField/UpdateField

        OSDPIntegrationReservedMax = 543099,

        // Routing automation fields
        RoutingState = 543100, // BYTE
        RoutingStateChangedAt = 543101, // CTIME: Last date/time that state changed
        RoutingStateChangedBy = 543102, // FTID of API client; GetFieldID: PCIINFO NULL = <ClCommand>
        RoutingGroupAName = 543103, // string; Grouping A label
        RoutingLinkedItems = 543104, // Array of pFTIDs; <devices/outputs>; Other devices to observe for regrouping (FTItems of type Controller, Reader or Output Item), limited by the logic that the controller providing the service is the only one that will see the regrouping
        RoutingOperatorGroups = 543105, // Array of pFTIDs; <club> Who can see switch/see this group

        RoutingGroupAWorkstations = 543106, // Array of pFTIDs; 'Grouping A' list of FTItemID's
        RoutingGroupBWorkstations = 543107, // Array of pFTIDs; 'Grouping B' list of FTItemID's

        RoutingDisableMacro = 543108, // string; state changing definitions separated by ';'
        RoutingGroupAMacro = 543109, // string; state changing definitions separated by ';'
        RoutingGroupBMacro = 543110, // string; state changing definitions separated by ';'
        RoutingGroupBName = 543111, // string; Grouping B label

        // Connector fields
        XmlSourceConfig = 543115, // String; The XML data source
        XmlSinkConfig = 543116, // String; The XML data sink
        DataMapTuples = 543117, // String; String value for tuples g:s initially, then could be changed to array

        // Control of site license count by object type
        LicenceGroupReservations = 543130, // int; I/O for group count on head end
        LicenceGroupMembership = 543131, // Virtual Field; one level back ftelement holds the licence group, so this is an element to element / element to get field

        // API Client field - Cross group counting and GET only powered by FtAPICLientCommon::GetMaxConnections return
        WorkstationReservations = 543132, // int; Count currently inflight from any process (not putting in the FTAPIItemPool so no need to define in api-site-state.csv)
        VmKioskReservations = 543133, // int; Count currently inflight from any process (not putting in the FTAPIItemPool so no need to define in api-site-state.csv)

        // Mobile Device Configuration
        MobileDeviceLockoutMode = 543300, // BYTE: Prompt on values of 0x01, 0x02, 0x08 and 0x09, Inhibit on all other values. 
        MobileDeviceLockoutTime = 543301, // System time after which Prompt or Inhibit are forced
        MobileDeviceDefaultLockoutMode = 543302, // Defaults; 0x01, 0x02, 0x08 and 0x09 = Prompt, other = inhibit
        MobileDeviceDefaultLockoutTime = 543303, // Control App Lock (Inhibit) timer. Screens will Prompt when this time ellapses. On prompt countdown, Inhibit when ellapsed=1
        MobileDeviceDefaultCardholderSearchTypes = 543304, // a.k.a. filter class allowed in App
        MobileDeviceDefaultCardholderSearchPDFs = 543305, // List; Cardholder search PDF's (not whitelist pdf's, any of the PDF's allowed)
        MobileDeviceDefaultChallengeReasons = 543306, // a.k.a. reason as in 0x0F
        MobileDeviceAllowBiometricUnlock = 543307,  // Use specific biometric setting
        MobileDeviceDefaultAllowBiometricUnlock = 543308,   // Default biometric setting
        MobileDeviceIsMobileReader = 543309, // Site Plan Config: has mobile reader enabled
        MobileDeviceDefaultMobileReaderAccessZones = 543310, // Site with no mobile readers defaults to array of all access zones alphabetically, upgrading or enabling reader fixes this
        MobileDeviceMobileReaderLicenceInfo = 543311, // diagnostic string, to display to prevent debugging issues
        MobileDeviceDefaultBarcodeCardTypeID = 543312, // reference type pFTID. Read-only means referenced item wasn't found; read/write is the item match; supports cardnumber with facility/issue levels to be extracted from a 1d or 2d barcode
        MobileDeviceDefaultAllowBarcodeScanning = 543313, //Controls use of barcode scanning
        MobileDeviceDefaultCardTechEnforcement = 543314,
        MobileDeviceDefaultNativeNfcReaderEnabled = 543315, // Enables mobile phones on a site with native nfc to be able to read native nfc cards
        /// <summary>
        /// MobileDeviceIsEvacuationDevice and MobileDeviceEvacuationDeviceLicenceInfo are 544603
        /// and 544604. They come right after VisitorActiveVisits (544602), not in the 5433xx
        /// numbering of the lines around them.
        /// </summary>
        MobileDeviceIsEvacuationDevice = 544603, // Site Plan Config: has ANZ evacuation enabled
        MobileDeviceEvacuationDeviceLicenceInfo = 544604, // Diagnostic string, to display to prevent debugging issues
        MobileDeviceDefaultEvacAllowOutsideOfSystem = 543316, // Evacuation Outside of system will be displayed

        RestClientAPIKey = 543400, // hashed api key
        RestClientFilterIP = 543401, // list of A.B.C.D or A.B.C.D/M
        RestClientOperatorID = 543402, // operator attached to the key, for time zone settings and permissions
        RestClientCertificateThumbprint = 543403, // thumbprint of a certificate the rest term uses for outgoing connections, if any

        // Card Workflow
        CardWorkflowCardStates = 543500, // Array of pointers to CATAPICardStates
        CardWorkflowInitialCardState = 543501, // BYTE

        // Card State
        CardStateName = 543550, // string
        CardStateID = 543551, // Read only - BYTE
        CardStateNextStates = 543552, // pitemids of states which can be transitioned to from this state
        CardStateDisplayOrder = 543553, // UINT32

        // Up peak periods
        LiftHLIOtisCompassPTDBit0 = 543620, // ON/OFF
        LiftHLIOtisCompassPTDBit1 = 543621, // ON/OFF
        LiftHLIOtisCompassPTDBit2 = 543622, // ON/OFF
        LiftHLIOtisCompassPTDBit3 = 543623, // ON/OFF
        LiftHLIOtisCompassPTDBit4 = 543624, // ON/OFF
        LiftHLIOtisCompassPTDBit5 = 543625, // ON/OFF
        LiftHLIOtisCompassPTDBit6 = 543626, // ON/OFF
        LiftHLIOtisCompassPTDBit7 = 543627, // ON/OFF

        // Requested up peak periods
        CardholderOtisCompassHLIsAll = 543640, // PD Field; Array of INTEGERs
        CardholderOtisCompassHLIsAdded = 543641, // PD Modifier; Array of operations between 0 and 7 inclusive
        CardholderOtisCompassHLIsRemoved = 543642, // PD Modifier; Array of operations between 0 and 7 inclusive
        CardholderOtisCompassHLIsChanged = 543643, // PD Modifier; Array of operations each between 0 and 7 inclusive

        OtisCompassIntegrationReservedMax = 543699,

        // Class 5 ELM walktest fields
        Class5ELMWalktestEnabled = 543720,
        Class5ELMWalktestPolarity = 543721,
        Class5ELMWalktestInverted = 543722,
        InputUnit = 543723,
        InputAddress = 543724,

        // Refactoring FTIMAGE fields
        FTImageType = 543800,
        FTImageWidth = 543801,
        FTImageHeight = 543802,
        FTImageData = 543803,
        FTImageFileName = 543804,
        FTImageProperties = 543805,

        // Locker Banks fields
        LockerBankReadReaders = 543900,
        LockerBankAddReaders = 543901,
        LockerBankRemoveReaders = 543902,
        LockerBankReadLockers = 543903, // array: readonly

        LockerBankEndOfAssignment = 543904, // Enum value: AssignUntilTime, AssignForDuration
        LockerBankEndOfAssignmentType = 543905, // Enum value: Date, DayOfWeek
        LockerBankUntilDate = 543906, // Date - Valid if the until type is AssignUntilTime and End Until Date
        LockerBankUntilTime = 543907, // Time - Valid if the until type is AssignUntilTime
        LockerBankDuration = 543908, // INT number of Duration Locker Until
        LockerBankDurationUnit = 543909,  // Enum value of the duration units: minutes, hours, days, weeks
        LockerBankDurationUntilTime = 543910, // Time - Valid if the until type is AssignForDuration
        LockerBankOneTimeUse = 543911, // bool - Coming from OTULocker
        LockerBankOneTimeUseGracePeriod = 543912, // INT - Coming from OTULocker
        LockerBankReadAccessGroups = 543913, // array readonly - Access groups listed of who can use the Locker Bank
        LockerBankAddAccessGroups = 543914, // array writeonly - Access groups listed of who can use the Locker Bank
        LockerBankRemoveAccessGroups = 543915, // array writeonly - Access groups listed of who can use the Locker Bank
        LockerBankAllowMultiLockersPerCardholder = 543916, //bool - Whether the locker bank allows cardholders to operate multiple lockers
        LockerBankExpiryWarning = 543917, // bool - User warns when locker assignment has expired
        LockerBankExpiryWarningDuration = 543918, // INT - Length of time before expiry when user will be warned  
        LockerBankExpiryWarningDurationUnit = 543919,  // Enum value of the duration units: minutes, hours, days, weeks
        LockerReadCardholders = 543920,
        LockerCardholdersAll  = 543921,
        LockerLockerBankID = 543922,
        CardholderReadPreAllocLockers = 543940,

        // Cardholder Locker fields
        CardholderLockersAll = 543950, // Get Field, single all-cardholder-lockers field

        CardholderLockersAdded = 543951,
        CardholderLockersRemoved = 543952,
        CardholderLockersChanged = 543953,

        CardholderLockerFromTime = 543954,
        CardholderLockerUntilTime = 543955,

        CardholderLockerAllocationType = 543956, // Reason for assignment: FixedAssignment, ReservedBySelection, ReserveByFirstAvailable
        CardholderLockerOccupyTime = 543957, // How long locker has been in use, valid if being used currently
        CardholderLockerAccessTime = 543958, // Time until locker is re-allocated to reserved cardholder, 0 if locker is in use

        CardholderLocker = 543959, // read-only reverse link from to join back to the membership

        // Third party reader Hbus Terminal Fields for Locker Banks
        ThirdPartyReaderHBusTerminalForLocker = 543990, // UGV bustype;busaddr

        LockersReservedMax = 543999,

        CardholderKoneEliHlisAll = 544000,
        CardholderKoneEliHlisAdded = 544001,
        CardholderKoneEliHlisRemoved = 544002,
        CardholderKoneEliHlisChanged = 544003,

        KoneEliHliReservedMax = 544099,
        // Menus Fields
        ConfigurationOpcUa = 544100, //{|opc.<tcp|http>://server:port/path/to/service=sitePlan; when used as a get call, and equals zero characters length it cannot be decoded; when used as a set-only call it decodes zero characters into the string}
        ConfigurationFTItemIDs = 544101, //{pftid0,pftid1,...,pftidN} the key ftid is the <all> key or the "INTOTitle" root menu key for quick trees
        ConfigurationGlobalIds = 544102, //{guid0,guid1,...,guidN} where the GUID is the object in the branch form before the ":" prefix (or prefixed), in the overall order the ConfigurationFTItemIDs lists the FTItemIDs
        AppliesTo = 544103, // {pFTIDandFTTypeName;appliesToCount;dlimOut0;...;dlimOutN} list of the type pFTID's and a single NOT_FOUND flag for the same, TRUE = all types not listed in the APPLIESTO() clause of the file, FALSE = all types listed except the listed pFTID' list
        IsSystemDefault = 544104, // bool, if true then this item is the "overwritten Home Menu" which is less overridable than the integrated Home Menu
        SystemDefaultPriority = 544105, // int, loaded from /systemDefaults.<num>.json where this is the prefix, the larger the number the more system defaults it is prepared to override
        ContextType = 544106, // byte (only used for packing json)
        AssociatedItems = 544107, // pFTID

        ItemMenuAssociatedItemItemID = 544150, // pFTID
        ItemMenuAssociatedItemItemMenuID = 544151, // pFTID

        LiftCarReadReaders = 544200,
        LiftCarAddReaders = 544201,
        LiftCarRemoveReaders = 544202,

        ItemMenus = 544300, //Array of pFTIDs, the root-level of the tree is grayed when the item is in a batch; only returned by getFields, never appears in a batch filter result set

        // Morpho Wave Fields
        MorphoWaveLeftHand = 544400, // CATAPIFingerprints, implemented as a Morpho WSQ converted to WSQ
        MorphoWaveRightHand = 544401, // CATAPIFingerprints, implemented as a Morpho WSQ converted to WSQ
        MorphoWaveQualityThreshold = 544402, // Bye; Threshold value
        CanOperatorChangeQualityThreshold = 544403, // Bool: Allow operator to change the quality threshold during enrolment
        CanOperatorChangeDefaultHands = 544404, // Bool: Allow operator to change the default hands displayed during enrolment
        MorphoWaveEnrolmentReaders = 544405, // CATAPIArray: Reader(s) to use for biometric enrolment

        /// <summary>
        /// CarParkSpaceCarParkSpace through CarParkSpaceRemoveRemoteReservations reuse
        /// 544400–544405, the same numbers as the MorphoWave fields above. A value in that range
        /// can be converted back to either name.
        /// </summary>
        CarParkSpaceCarParkSpace = 544400,
        CarParkSpaceRelatedItem = 544401, // Related Item PFTID to be added/removed
        CarParkSpaceRelationType = 544402, // Relationship type to be added/removed
        CarParkSpaceReservationStart = 544403,
        CarParkSpaceReservationEnd = 544404,
        CarParkSpaceRemoveRemoteReservations = 544405, // Array of reservation DBIDs to remove
        CarParkSpaceAddRemoteReservations = 544406, // Array of CATAPICarParkSpaceReservations
        CarParkSpaceSection = 544407, // Section in which the space is located
        CarParkSpaceReadReservations = 544408, // CATAPIArray
        CarParkSpaceRemoveReservations = 544409, // Array of reservation DBIDs to remove
        CarParkSpaceAddReservations = 544410, // Array of CATAPICarParkSpaceReservations to add
        CarParkSpaceSetReservations = 544411, // Array of CATAPICarParkSpaceReservations to replace the existing set with
        CarParkSpaceOccupyingCardholder = 544412,

        CardholderCarParkSpacesAll = 544470,
        CarParkSpaceAssignment = 544480,
        CarParkSpaceAssignmentFromTime = 544481,
        CarParkSpaceAssignmentUntilTime = 544482,

        MobileTagboardZones = 544600,
        MobileTagboardIgnoreLocationAfter = 544601,
        VisitorActiveVisits = 544602,

        RCSTotalSelectionsLimitOption = 545700, // BYTE Options for total selection limit
        RCSTotalSelectionsLimit = 545701, // Int containing the total selection limit
        RCSTotalSelectionsLimitDuration = 545702, // UGV with time until reset occurs
        RCSCompetency = 545703, // pFTID on the controller which, when enabled, overrides the max selections
        RCSSelectionMessage = 545704, // String description which operators can configure, the description of the RCS command performed
        RCSDenyAccessOnSelection = 545705, // Whether to override accessing the actual car, even when selected
        RCSBadgeSelectionTimeout = 545706, // Seconds from selection to keep it in the cache
        RCSContinueOffline = 545707, // Whether to process events offline with an offline cache
        RCSRepeatLastActionOption = 545709, // BYTE Options for Repeat last action
        /// <summary>
        /// RCSRepeatLastActionDuration (545708) is listed after RCSRepeatLastActionOption (545709).
        /// Lookups go by value, so the order of the lines does not matter.
        /// </summary>
        RCSRepeatLastActionDuration = 545708, // UGV with time until reset occurs

        /// <summary>
        /// Values above this mark the special ranges that follow.
        /// </summary>
        MaxFieldID = 999999, // highest field exposable that ::GetField() can be called with
        /// <summary>
        /// Personal data fields take the inclusive range 1000000–1999999, which is one million ids.
        /// </summary>
        FirstPersonalDataField = 1000000,
        LastPersonalDataField = 1999999,

        /// <summary>
        /// None and Any sit just above the personal data range, so they cannot collide with it.
        /// </summary>
        None = 2000000, // nothing
        Any = 2000001, // . or ..

        /// <summary>
        /// Personal data notification fields take the inclusive range 3000000–3999999.
        /// </summary>
        FirstPersonalDataNotificationField = 3000000,
        LastPersonalDataNotificationField = 3999999,

        /// <summary>
        /// These four values (4000000–4000003) lie above every range defined here.
        /// </summary>
        OperatorClubViewerViewer = 4000000,
        OperatorClubViewerOperator = 4000001,

        OperatorClubAddReports = 4000002,
        OperatorClubRemoveReports = 4000003,
    }
}
