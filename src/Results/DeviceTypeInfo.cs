/*
 * Describes a device type: its id and name through Item, whether it is legacy, and the severity to
 * report when found.
 */
namespace Zalmelin.Security.SecurityHealthCheck.Results;

public class DeviceTypeInfo : Item
{
    public bool IsLegacy { get; }
    
    public Severity SeverityIfFound { get; }

    public DeviceTypeInfo(int typeId, string typeName, bool isLegacy, Severity severityIfFound) : base(typeId, typeName)
    {
        IsLegacy = isLegacy;
        SeverityIfFound = severityIfFound;
    }
}
