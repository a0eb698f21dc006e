/*
 * Models a device found by a check, shaped for Json.NET output: the serializer calls each
 * ShouldSerializeX method to decide whether to write X, so a blank serial number and a null or
 * empty child list are left out, and Name is written only when FullSerializingMode is on.
 */
using Newtonsoft.Json;

namespace Zalmelin.Security.SecurityHealthCheck.Results;

public class Device : TypedItem
{
    [JsonProperty(PropertyName = "Type GUID")]
    public Guid Guid { get; }

    [JsonProperty(PropertyName = "Serial Number")]
    public string SerialNumber { get; }

    [JsonIgnore]
    public DeviceTypeInfo DeviceTypeInfo { get; }

    [JsonIgnore]
    public bool FullSerializingMode { get; set; } = false;

    [JsonProperty(PropertyName = "Child Devices", Order = 1)]
    public IList<Device>? ChildDevices { get; set; }

    public Device(int id, string name, string? typeName, Guid guid, string serialNumber, DeviceTypeInfo deviceInfo, IList<Device>? children) : base(id, name, typeName)
    {
        Guid = guid;
        SerialNumber = serialNumber;
        DeviceTypeInfo = deviceInfo;
        ChildDevices = children;
    }

    /// <summary>
    /// Flat copy with no children and FullSerializingMode set, so the copy's Name is written.
    /// </summary>
    public Device CopyDeviceWithoutChildren() => new Device(Id, Name, Type, Guid, SerialNumber, DeviceTypeInfo, null) { FullSerializingMode = true };

    public bool ShouldSerializeChildDevices()
    {
        return ChildDevices != null && ChildDevices.Any();
    }

    public bool ShouldSerializeSerialNumber()
    {
        return !string.IsNullOrEmpty(SerialNumber);
    }

    public override bool ShouldSerializeName() => FullSerializingMode;
}
