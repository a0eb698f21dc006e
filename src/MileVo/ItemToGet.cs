/*
 * Names the objects that can be requested, each bound to an explicit integer; the values skip
 * numbers, so changing one alters which object a given number selects.
 */
namespace MileVo
{
    public enum ItemToGet
    {
        LicenseManager = 0,
        ConfigDispatcher = 1,
        /// <summary>
        /// Number 2 has no member, yet casting it to ItemToGet still succeeds.
        /// </summary>
        Elmo = 3,
        TimeManager = 8,
        StatusManager = 11,
        PersonalDataFieldEnumerator = 19,
        BackupSystem = 22,
        Sad = 23,
        ScheduleManager = 27,
        DefaultCalendar = 29,
        MainWindow = 31,
        OperatorSession = 32,
        AlarmStack = 33,
        MorphoBiometricType = 35,
        BiometricService = 36,
        SaltoService = 37,
        OpcUaServer = 38,
        RootDivision = 39,
        ElmoInstrumentationRootNode = 41,
        NotificationThreadPoolManager = 42,
        SaltoServer = 43,
        Cloud = 44,
        PivCertificateManager = 45,
        CommandCentre = 46,
    }
}
