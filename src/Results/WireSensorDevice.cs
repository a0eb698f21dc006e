/*
 * Device variant that reports a count of connected sensors and their serial numbers, written after
 * the base properties.
 */
using Newtonsoft.Json;

namespace Zalmelin.Security.SecurityHealthCheck.Results;

public class WireSensorDevice : Device
{
    [JsonProperty(PropertyName = "Connected Sensors", Order = 1)]
    public int ConnectedSensors { get; }

    [JsonProperty(PropertyName = "Child Sensor Serial Numbers", Order = 2)]
    public IReadOnlyCollection<string> ChildSensorSerialNumbers { get; }

    /// <summary>
    /// Passing null for the serial number and the children makes both base ShouldSerialize checks
    /// return false, so neither appears in the JSON.
    /// </summary>
    public WireSensorDevice(int id, string name, string? typeName, Guid guid, DeviceTypeInfo deviceInfo, int connectedSensors, IReadOnlyCollection<string> childSensorSerialNumbers)
        : base(id, name, typeName, guid, null!, deviceInfo, null!)
    {
        ConnectedSensors = connectedSensors;
        ChildSensorSerialNumbers = childSensorSerialNumbers;
    }
}
