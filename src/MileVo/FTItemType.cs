using System;

namespace MileVo
{
    /// <summary>
    /// Item type codes. Every member has an explicit number, so the integer each name maps to stays
    /// the same when members are added or moved. Positive values name one concrete kind of item,
    /// and negative values name groups used to select several kinds at once.
    /// </summary>
    public enum FTItemType
    {
        /// <summary>
        /// Zero is the default value of this enum, so an unset field or a new array reads as None
        /// rather than as a real item type.
        /// </summary>
        None = 0,

        /// <summary>
        /// Numbering of real item types starts at 1 and rises with no reuse. Values stored or
        /// exchanged as integers depend on these numbers, so existing members must never be
        /// renumbered.
        /// </summary>
        Cardholder = 1,                  /* (Standard 8) (Access Control Cardholders) */
        Club = 2,                        /* (Standard 8) (Personal Data Record Clubs) */
        CardType = 3,                    /* (Standard 8) (Access Control Card Types) */
        /// <summary>
        /// Elmo also appears in ItemToGet with a different number (3). The two enums are separate
        /// code spaces, so never cast one to the other.
        /// </summary>
        Elmo = 4,                        /* (Standard 8) (system controller) */
        Bert = 5,
        IOBoard = 6,                     /* (Standard 8) (General Purpose Input/Output Board) LoopOut IO Board */
        StrikeController = 7,            /* (Standard 8) (Door Controller) */
        ProxReader = 8,                  /* (Standard 8) (Reader) */
        Input = 9,
        Output = 10,
        Door = 11,                       /* (Standard 8) (Access Controlled Door) */
        AccessZone = 12,
        AlarmZone = 13,
        SitePlan = 14,
        Division = 15,
        CardholderReport = 16,
        ActivityReport = 17,
        ActionPlan = 18,
        DayCategory = 19,
        Schedule = 20,
        Calendar = 21,
        Event = 22,
        IconSet = 23,
        AccessTriplet = 24,
        ThirdPartyReader = 25,           /* (Standard 8) (Access Control Reader) */
        ReaderInterface = 26,            /* (Standard 8) (Access Control Reader Interface) */
        RelayBoard = 27,                 /* (Standard 8) (General Purpose Input/Output Relay Board) */
        IDTTiris = 28,                   /* (Standard 8) (Iris Capture Device) */
        LiftCar = 29,                    /* (Standard 8) (Lift Car) */
        Camera = 30,                     /* (Standard 8) (Video Access Event Controller) */
        OperatorPrivilege = 31,          /* (Standard 8) (Personal Data Record Operator Privileges) */
        /// <summary>
        /// Operator login uses this as a separate item type, apart from the ordinary Club value 2.
        /// </summary>
        OperatorClub = 32,               /* Special item for Operator Login */
        PersonalDataField = 33,
        AlarmInstruction = 34,
        InsertionTag = 35,
        Workstation = 36,
        EvacuationReport = 37,
        AccessGroupReport = 38,
        IDTMifare = 39,                  /* (Standard 8) (Access Control Mifare Interface) */
        BertSoftware = 40,               /* (Standard 8) (Access Control Program) */
        CameraZ181Software = 41,         /* (Standard 8) (Rainbow Z-181 Video Access Event Program) */
        CameraDSPSoftware = 42,          /* (Standard 8) (Video Access Event Program) */
        IDTTirisSoftware = 43,           /* (Standard 8) (Iris Capture Program) */
        IDTMifareSoftware = 44,          /* (Standard 8) (Access Control Mifare Program) */
        AccessReport = 45,
        ExceptionReport = 46,
        AttendanceReport = 47,
        ImageSequence = 48,
        /// <summary>
        /// The member name and the comment spell the product differently. Go by the member name in
        /// code.
        /// </summary>
        SeltenorIVReader = 49,             /* (Standard 8) (Seltenor A05 IV Access Control Reader) */
        EightDoorInterface = 50,         /* (Standard 8) (Access Control Eight Door Interface Board) */
        EightDoorInterfaceSoftware = 51, /* (Standard 8) (Eight Door Interface Board Program) */
        Idt125 = 52,                     /* (Standard 8) (IDT 125 Proximity Reader) */
        IDT125Software = 53,             /* (Standard 8) (Access Control IDT 125) */
        Commander = 54,                  /* (Standard 8) (Commander Control Panel) */
        CmdrDoor = 55,                   /* (Standard 8) (Commander Door) */
        CmdrScout = 56,                  /* (Standard 8) (Commander Intrusion Device) */
        CmdrInput = 57,
        CmdrOutput = 58,
        CmdrTimeClockRelay = 59,         /* (Standard 8) (Commander Time And Attendance Relay) */
        CmdrLiftmaster = 60,
        CmdrLiftcar = 61,
        CmdrLiftlevel = 62,
        CmdrAccessZone = 63,
        CmdrAlarmZone = 64,
        CmdrTimeFrame = 65,
        UniversalCardFormat = 66,        /* (Standard 8) (Access Control Universal Cardformat) */
        SiteConfigurationReport = 67,    /* (Standard 8) (Atlas Site Configuration Database Export) */
        FourDoorBert = 68,               /* (Standard 8) (Access Control Four Door Controller) */
        DVRType = 69,                    /* (Standard 8) (Access Event Controller DVR Type) */
        DVRCamera = 70,                  /* (Standard 8) (Access Event Controller DVR Camera) */
        AlarmKeypad = 71,
        GbusIOBoard = 72,                /* (Standard 8) (GBUS Access Event Controller LoopOut IO Board) */
        GbusInputBoard = 73,             /* (Standard 8) (GBUS IO 16 Input Board) */
        AlarmDialler = 74,
        ContactIDReport = 75,
        /// <summary>
        /// No member uses the value 77. A cast of 77 to this enum still succeeds, but the result
        /// matches no defined name, and Enum.IsDefined returns false for it.
        /// </summary>
        Archive = 76,
        /// <summary>
        /// Numbering picks up at 78 after the unused 77.
        /// </summary>
        BertService = 78,                /* (Standard 8) (Access Control Service) */
        EventService = 79,               /* (Standard 8) (Personal Data Record Event Service) */
        CommanderService = 80,           /* (Standard 8) (Commander Service) */
        ImportExportService = 81,        /* (Standard 8) (Personal Data Record Import Export Service) */
        BootpService = 82,               /* (Standard 8) (Boot Up Service) */
        EnrolmentTemplate = 83,
        IntercomSystem = 84,
        IntercomSystemIntercom = 85,
        LiftHLI = 86,                    /* (Standard 8) (Lift High Level Interface) */
        LiftCarHLI = 87,                 /* (Standard 8) (Lift Car High Level Interface) */
        IntercomService = 88,            /* (Standard 8) (Peltania Intercom Service) */
        BertCustomSoftware = 89,         /* (Standard 8) (Access Control Custom Program) */
        SpecialCalendar = 90,
        Controller5000GL = 91,
        Macro = 92,
        BulkChangeCardholder = 93,
        BulkChangeAny = 94,
        GBusURIBoard = 95,               /* (Standard 8) (GBus URI Board) */
        ExternalSystem = 96,             /* (Standard 8) (External System) */
        ExternalEventSource = 97,        /* (Standard 8) (External Event Source) */
        InterlockGroup = 98,
        InterlockException = 99,
        LogicBlock = 100,                /* (Standard 8) (GBusHD Logic Block) */
        GbusHDIOBoard = 101,             /* (Standard 8) (GBus HD Access Event Controller IO Hub) */
        MorphoReader = 102,              /* (Standard 8) (Morpho Biometric Reader) */
        MorphoBiometricType = 103,
        FenceController = 104,           /* (Standard 8) (Intrusion Detection System Controller) */
        FenceZone = 105,                 /* (Standard 8) (Intrusion Detection System Zone) */
        VoltageReport = 106,             /* (Standard 8) (Power Supply Voltage Report) */
        Controller3000WizardTemplate = 107,
        Controller30004RWizardTemplate = 108,
        Controller5000WizardTemplate = 109,
        Controller5000GLWizardTemplate = 110,
        GBusIOExpansionBoardWizardTemplate = 111,
        DoorWizardTemplate = 112,
        GBusHDIOExpansionBoardWizardTemplate = 113,
        GBus8InputExpansionBoardWizardTemplate = 114,
        WiringReport = 115,              /* (Standard 8) (Door Wiring Report) */
        RemoteElmo = 116,
        Grover = 117,                    /* (Standard 8) (Visitor Management Controller) */
        GroverSoftware = 118,            /* (Standard 8) (Visitor Management Service Interface) */
        GroverCustomSoftware = 119,      /* (Standard 8) (Visitor Management Custom Program) */
        Visit = 120,
        Reception = 121,
        BulkChangeCardholderPurge = 122,
        Competency = 123,
        VisitorManagementService = 124,  /* (Standard 8) (Visitor Management Service) */
        ControllerGroverWizardTemplate = 125,
        AlarmViewer = 126,               /* (Standard 8) (Alarm Viewer) */
        Panel = 127,                     /* (Standard 8) (GUI Panel) */
        NotificationFilter = 128,
        AccessSchedule = 129,            /* (Standard 8) (Access Schedule) */
        AccessZoneSchedule = 130,        /* (Standard 8) (Access Zone Schedule) */
        AlarmZoneSchedule = 131,         /* (Standard 8) (Alarm Zone Schedule) */
        OutputSchedule = 132,
        NotificationSchedule = 133,
        SaltoServer = 134,               /* (Standard 8) (SALTO Server) */
        SaltoDoor = 135,                 /* (Standard 8) (SALTO Door) */
        SaltoAccessZone = 136,
        Role = 137,                      /* (Standard 8) (Operator Privilege Role) */
        AperioDoor = 138,                /* (Standard 8) (Aperio Door) */
        GuardTour = 139,
        GuardTourReport = 140,
        HBUSCardReader = 141,            /* (Standard 8) (Hardwired Bus Room) */
        HBUSReaderSoftware = 142,
        BulkChangeController6000 = 143,
        HBUSTerminal = 144,
        TautWireSensor = 145,            /* (Standard 8) (Intrusion Detection System Taut Wire Sensor) */
        DisturbanceSensor = 146,         /* (Standard 8) (Intrusion Detection System Disturbance Sensor) */
        HBUSPortPseudoItem = 147,
        CardholderViewer = 148,
        ControlledChallengeViewer = 149,
        MonitorSiteViewer = 150,
        AlarmTransmitter = 151,          /* (Standard 8) (Alarm Transmitter) */
        Frazzle = 152,                   /* (Standard 8) (Intrusion Detection System Interface) */
        TautWireGroup = 153,             /* (Standard 8) (Intrusion Detection System Taut Wire Group) */
        HBUSTautWireSensorPseudoItem = 154,
        TemperatureReport = 155,
        HBUSPluginModulePseudoItem = 156,
        HVLFSchedule = 157,              /* (Standard 8) (Holiday, Vacation, Loa and Filters Schedule) */
        PremierUnifiedReport = 158,
        PIVCardType = 159,               /* (Standard 8) (U.S Government PIV Card) */
        FloorArrangement = 160,          /* (Standard 8) (Floor Arrangement) */
        JacquesIntercomViewer = 161,     /* (Standard 8) (Beta1: Jacques Intercom Viewer) */
        AustcoIntercomSystem = 162,      /* (Standard 8) (Austco Intercom System) */
        AustcoIntercom = 163,            /* (Standard 8) (Austco Intercom) */
        AustcoIntercomViewer = 164,      /* (Standard 8) (Austco Intercom Viewer) */
        SchindlerIDSystem = 165,         /* (Standard 8) (Schindler ID Lift System) */
        EDIConfigurationItem = 166,
        PremierEvacuationReport = 167,
        PremierAccessReport = 168,
        PremierTimeReport = 169,
        MobileDevice = 170,              /* (Standard 8) (Mobile Device) */
        HBUSIOBoard = 171,
        FatigueZone = 172,               /* (Standard 8) (Access Control Fatigue Zone) */
        SchlagePIM = 173,                /* (Standard 8) (Schlage Portal Interface Module) */
        SchlageDoor = 174,               /* (Standard 8) (Schlage Door) */
        SpotMonitorViewer = 175,         /* (Standard 8) (SpotMonitor Viewer) */
        BookableResourceItem = 176,      /* (Standard 8) (Bookable Resource) */
        YCSInterface = 177,              /* (Standard 8) (Siemens YCS) */
        PECFuelPumpSystem = 178,         /* (Standard 8) (PEC Fuel Pump) */
        CarParkGroup = 179,              /* (Standard 8) (Car Park Group) */
        CarPark = 180,                   /* (Standard 8) (Car Park) */
        RandomCardholderSelection = 181,
        PremierVoltageReport = 182,
        OSDPReader = 183,                /* (Standard 8) (OSDP Reader) */
        PremierSummaryActivityReport = 184,
        WorkstationRouting = 185,
        HBUSAlarmsTerminal = 186,        /* (Standard 8) (Hardwired Bus Alarms Terminal) */
        MantrackExport = 187,
        AlcolizerItem = 188,             /* (Standard 8) (GBUS HD Alcolizer) */
        FrazzleF3x = 189,                /* (Standard 8) (Intrusion Detection System Interface - F3x) */
        LightingControlItem = 190,       /* (Standard 8) (Lighting Control System) */
        BACnetDevice = 191,              /* (Standard 8) (BACnet Device) */
        BACnetObject = 192,              /* (Standard 8) (BACnet Object) */
        CardWorkflow = 193,              /* (Standard 8) (Card Workflow) */
        DataMap = 194,                   /* (Standard 8) (Data Map) */
        RandomCardholderSelectionReport = 195,
        BroadcastNotificationList = 196,
        LicensingGroup = 197,            /* (Standard 8) (Licensing Group) */
        MobileCredentialType = 198,      /* (Standard 8) (Mobile Pass) */
        MobileCredentialWorkflow = 199,  /* (Standard 8) (Mobile Pass Workflow) */
        HBUSContactReader = 200,         /* (Standard 8) (HBUS Data Hub Reader) */
        MobileReaderPseudoItem = 201,    /* (Standard 8) (HBUS Data Hub Reader InByte Mount Reader Pseudo) */
        Class5ELM = 202,
        HistoricalEventViewer = 203,
        MobileCredential = 204,          /* (Standard 8) (Mobile Credential) */
        ControlledEntryViewer = 205,     /* (Standard 8) (Controlled Entry Anti-passback & Email Viewer) */
        ZonePolicyItem = 206,            /* (Standard 8) (Zone Policy Item) */
        Cloud = 207,                     /* (Standard 8) (Cloud) */
        RegulatedZoneRule = 208,         /* (Standard 8) (Regulated Zone Rule) */
        PremierFenceZoneStatusReport = 209,
        OSDPReaderVeridtStealth = 210,   /* (Standard 8) (OSDP Reader Veridt Stealth (OSDP Custom return card number)) */
        RestClient = 211,                /* (Standard 8) (Rest Client) */
        CommendIntercomSystem = 212,     /* (Standard 8) (Commend Intercom System) */
        CommendIntercom = 213,           /* (Standard 8) (Commend Intercom) */
        CommendIntercomViewer = 214,     /* (Standard 8) (Commend Intercom Viewer) */
        ExtendedSitePlan = 215,          /* (Standard 8) (Extended Site Plan) */
        /// <summary>
        /// The FT prefix keeps this name apart from other types called Image.
        /// </summary>
        FTImage = 216,                   /* (Standard 8) (Image) */
        ImageList = 217,                 /* (Standard 8) (Image List) */
        SharedNote = 218,                /* (Standard 8) (Shared Note) */
        SitePlanViewer = 219,            /* (Standard 8) (Site Plan Viewer) */
        LockerBank = 220,                /* (Standard 8) (Locker Bank) */
        Locker = 221,                    /* (Standard 8) (Locker) */
        ControllerApi = 222,             /* (Standard 8) (Controller API) */
        LockerViewer = 223,              /* (Standard 8) (Locker Viewer) */
        ItemMenu = 224,                  /* (Standard 8) (Item Menu) */
        CarParkSpace = 225,              /* (Standard 8) (Car Park Space) */
        CarParkSection = 226,            /* (Standard 8) (Car Park Section) */
        CarParkViewer = 227,             /* (Standard 8) (Car Park Viewer) */
        PremierZ20TuningReport = 228,
        MobileTagboard = 229,            /* (Standard 8) (Mobile Tagboard (+ any anciliary tag nodes that are discovered but do not exist in Atlas such as parked/stolen flags)) */
        ControllerRandomSelection = 230, /* (Standard 8) (Random Selection Filter) */
        MobileEvacuationDevicePseudoItem = 231,  /* (Standard 8) (Mobile Evacuation Device Pseudo) */
        StarterKitControllerPseudoItem = 232,    /* (Standard 8) (Starter Kit Controller Pseudo) */
        Fido2CredentialType = 233,       /* (Standard 8) (Fido2 secure key) */
        Fido2CredentialWorkflow = 234,   /* (Standard 8) (Fido2 workflow for creating/emailing security key enrolment links) */
        Fido2Credential = 235,           /* (Standard 8) (Fido2 security key) */
        TKSystem = 236,                  /* (Standard 8) (TK System) */
        TKElevatorGroup = 237,           /* (Standard 8) (TK Elevator Group) */
        TKElevator = 238,                /* (Standard 8) (TK Elevator) */
        TKKiosk = 239,                   /* (Standard 8) (TK Kiosk) */
        SystemOperator = 240,            /* (Standard 8) (Operator) */
        HBUSKeypadReader = 241,          /* (Standard 8) (HBUS Data Hub Reader w/Keypad) */
        Rosita = 242,                    /* (Standard 8) (Rosita) */
        DigitalIdType = 243,             /* (Standard 8) (SelesTT Mobile ID) */
        DigitalIdWorkflow = 244,         /* (Standard 8) (SelesTT Mobile ID Workflow) */
        BulkChangeReader = 245,
        GovPassCardType = 246,           /* (Standard 8) (Gov Pass) */
        GovPassCardTypeWorkflow = 247,   /* (Standard 8) (Gov Pass Workflow) */
        EngageSite = 248,                /* (Standard 8) (Allegion Engage™ Site) */
        EngageGateway = 249,             /* (Standard 8) (Allegion Engage™ Gateway) */
        EngageDoor = 250,                /* (Standard 8) (Allegion Engage™ Door) */
        BulkChangeDoor = 251,
        TrackingTagType = 252,           /* (Standard 8) (Tracking Tag Type) */
        TrackingTag = 253,               /* (Standard 8) (Tracking Tag) */
        ElevatorKioskControlSchedule = 254,        /* (Standard 8) (Elevator/Kiosk Control Schedule) */
        EngageDoorSchedule = 255,        /* (Standard 8) (Allegion Engage™ Door Schedule) */
        EngageHolidaySchedule = 256,     /* (Standard 8) (Allegion Engage™ Holiday Schedule) */
        EngageCardholderAccessSchedule = 257,      /* (Standard 8) (Allegion Engage™ Cardholder Access Schedule) */
        EngageCardholderAccessTemplate = 258,      /* (Standard 8) (Allegion Engage™ Cardholder Access Template) */
        EngageSoftware = 259,            /* (Standard 8) (Allegion Support Software) */
        IntercomViewer = 260,            /* (Standard 8) (Intercom Viewer) */
        SIPService = 261,                /* (Standard 8) (SIP Service) */
        HaloSystem = 262,                /* (Standard 8) (Halo System) */
        HaloDevice = 263,                /* (Standard 8) (Halo Device) */
        SIPDevice = 264,                 /* (Standard 8) (SIP Device) */
        WebClient = 265,                 /* (Standard 8) (Web Client) */
        /// <summary>
        /// A cardholder record of a distinct type from Cardholder (1). Code that tests only for
        /// Cardholder will not match these items.
        /// </summary>
        RedactedCardholder = 266,
        KoneAccess1000Service = 267,     /* (Standard 8) (Kone Access 1000 Service) */
        KoneAccess1000LiftDeck = 268,    /* (Standard 8) (Kone Access 1000 LiftDeck) */
        KoneAccess1000Area = 269,        /* (Standard 8) (Kone Access 1000 Area) */
        TransactCredentialType = 270,    /* (Standard 8) (Transact Virtual Card Type) */
        KoneAccess1000Action = 271,      /* (Standard 8) (Kone Access 1000 Action) */
        KoneAccess1000Terminal = 272,    /* (Standard 8) (Kone Access 1000 Terminal) */
        KoneAccess1000ValidityTime = 273,    /* (Standard 8) (Kone Access 1000 Validity Time) */
        KoneAccess1000AccessRight = 274,     /* (Standard 8) (Kone Access 1000 Access Right) */
        KoneAccess1000SpecialDay = 275,      /* (Standard 8) (Kone Access 1000 Special Day) */
        TransactMobileWalletReaderPseudoItem = 276, /* (Standard 8) (Transact Mobile Wallet Reader Pseudo) */
        /// <summary>
        /// This is the highest real item type. Add new kinds above the special IDs with the next
        /// free positive number.
        /// </summary>
        Zoe = 277,                                  /* (Standard 8) (Zoe Locker) */

        /****************************************************************/
        /*                                                              */
        /*                     Special Item IDS                         */
        /*                                                              */
        /****************************************************************/

        NoID = -1,                             /* Used by Find Tool */
        /// <summary>
        /// Shares the value -1 with NoID. Parsing either name gives the same value, but ToString on
        /// -1 may return either name, so never branch on the text of that name.
        /// </summary>
        AllFTItems = -1,                       /* Used by Find Tool, selects all item types */
        /// <summary>
        /// Unlike AllFTItems, this leaves out item types managed by the ATM Database Server.
        /// </summary>
        AllSiteItems = -2,                     /* Used by Find Tool, selects all item types excluding those item types that are managed by the ATM Database Server (and therefore not known to be used by the current Site(s)) */
        /// <summary>
        /// Covers readers and ESIs, the same idea as AllReadersAndESIs (-5) under a different code.
        /// Keep both values, because each one is a separate selector.
        /// </summary>
        AllErnies = -3,                        /* All readers and ESIs */
        AllReportDescription = -4,             /* All report types */
        AllReadersAndESIs = -5,
        AllFieldDevices = -6,
        AllOperators = -7,
        AllDeviceSoftware = -8,
        AllThirdPartyReaders = -9,
        /// <summary>
        /// The special IDs skip -10, -14, -15, -32 and -120 to -128. None of these values has a
        /// name, so a cast from any of them gives an undefined member.
        /// </summary>
        AllAccessZones = -11,
        AllAccessZonesLiftLevels = -12,
        AllDoors = -13,
        AllSoftwareProcesses = -16,
        CardholdersExceptSysOp = -17,
        AllSiteConfigurableItems = -18,
        AllControllers = -19,
        AllGbusIOUnits = -20,
        DVRFTItems = -21,
        AllCameras = -22,
        AllContactIDPoints = -23,
        AllIntercomSystemItems = -24,
        AllLiftCars = -25,
        AllCalendars = -26,
        AllRS232Devices = -27,
        AllFTIODevices = -28,
        AllFTOutputs = -29,
        AllGBusDevices = -30,
        NonReaderErnies = -31,
        /// <summary>
        /// Selects item types that are not FT items. It does not select all items.
        /// </summary>
        NonFTItems = -33,
        NonFindToolItems = -34,
        AllCreatableSoftwareProcesses = -35,
        AllBertNodes = -36,
        /// <summary>
        /// Any bulk change component must accept every type this group stands for.
        /// </summary>
        AllBulkChangeItems = -37,              /* Item types supported by all bulk change components */
        ExternalSystemItems = -38,
        InputSource  = -39,
        AllCardTypesExceptPIV = -40,
        AllCredentialTypesExceptPIV = -41,
        LogicBlockInputs = -42,
        BiometricFingerprintReaders = -43,
        /// <summary>
        /// Selects item types that do not use deleted FT items. This is a filter, not an item kind.
        /// </summary>
        DoesntUseDeletedFTItem = -44,
        AllWiegandReaders = -45,
        LogicallyAnOutput = -46,
        AllWizardTemplates = -47,
        AllGBusControllers = -48,
        SALTOItems = -49,
        AllWiringReportItems = -50,
        /// <summary>
        /// The space after the minus sign is still unary minus, so the value is -51. The same holds
        /// for the other members written this way.
        /// </summary>
        AllVisitorManagementItems = - 51,
        AllLightingControlItems = - 52,
        AllContactIDReportItems = - 53,
        AllGuardTourCheckpoints = - 54,
        AllSchedules = - 55,
        AllPersonalisedActions = -56,
        AllItemsWithStatus = -57,
        AllHBUSDevices = -58,
        AllNonHBUSReaders = -59,
        AllHBUSReaders = -60,
        AllModuteqBusDevices = -61,
        AllAperioBusDevices = -62,
        AllAlarmSenders = -63,
        AllNextGenClientViewers = -64,
        AllReaders = -65,
        AllNonHBusReadersAndESIs = -66,
        AllFenceControllers = -67,
        AllInterlockGroups = -68,
        AllReports = -69,
        AllCarParks = -70,
        AllCredentialTypes = -71,
        AllCardTypes = -72,
        AllBookableResourceItems = -73,
        AllFTItemsExceptCardholders = -74,
        AllFTItemsExceptCardholdersAndVisits = -75,
        TrophyFenceControllers = -76,
        AllDoorsAndZones = -77,
        AllSiteItemsIncludingReport = -78,
        AllMacroActionItems = -79,
        AllAccessZonesAndSaltoDoors = -80,
        AllScheduledItems = -81,
        AllReadersAndESIsExcludingCameras = -82,
        AllCalendarsAndDayCategories = -83,
        AllSchlageDevices = -84,
        AllRelatableFTItems = -85,
        AllSchlagePIMs = -86,
        AllSchlageDoors = -87,
        AllWorkstations = -88,
        AllOSDPDevices = -89,
        AllOSDPReaders = -90,
        ItemsRelatedToWorkstationRoutingItem = -91,
        HBUSTerminalMimicItems = -92,
        AllFrazzleFenceControllers = - 93,
        AllCreatableCredentialTypes = -94,
        AllCredentialWorkflows = -95,
        AllDoorsAndMacros = -96,
        SaltoDoorsAndZones = -97,
        AllOutputsAndMacros = -98,
        AllRegulatedZoneItems = -99,
        AllSitePlanSupportItems = -100,
        AllLockers = -101,
        AllSiteItemsIncludingSitePlans = -102,
        AllItemsWithConfigurableIconSets = -103,
        AllItemsInButtonGraphicObject = -104,
        AllReadersESIsAndMobileDevices = -105,
        AllAccessZonesAndReceptions = -106,
        AllCardholdersAndOperators = -107,
        AllElevatorSystemDevices = -108,
        AllNonPIVNonFido2CredentialTypes = -109,
        AllGenericDoors = -110,
        AllCreatableElevatorSystemDevices = -111,
        AllegionEngageDevices = -112,
        AllHBUSTerminalDevices = -113,
        AllNonFido2CredentialTypes = -114,
        AllReportingZones = -115,
        AllNonEngageSchedules = -116,
        AllIntercomSystems = -117,
        AllIntercoms = -118,
        SIPDevices = -119,
        /// <summary>
        /// Numbering jumps from -119 to -129. The values in between have no name.
        /// </summary>
        AllCredentialTypesExceptGovPass = -129,
        /// <summary>
        /// Any intercom request component must accept every type this group stands for.
        /// </summary>
        AllIntercomRequestItems = -130,        /* Item Types supported by all Intercom Request Components */
        AllBulkChangeCredentialTypes = -131,
        AllAssignableCredentialTypes = -132,
        AllOperatorsExceptSystemOperator = -133,
        CardTypeAndGovPass = -134,
        /// <summary>
        /// Set far below the other groups, so new special IDs can keep counting down from -134
        /// without reaching it.
        /// </summary>
        AllObsoleteItems = -999,
    }
}
