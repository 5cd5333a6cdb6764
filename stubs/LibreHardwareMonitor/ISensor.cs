// Stand-in for LibreHardwareMonitorLib that reports no sensors.
namespace LibreHardwareMonitor.Hardware;

/// <summary>
/// One sensor of a piece of hardware.
/// </summary>
public interface ISensor
{
    /// <summary>Gets the kind of sensor.</summary>
    SensorType SensorType { get; }

    /// <summary>Gets the sensor name, e.g. "GPU Core".</summary>
    string Name { get; }

    /// <summary>Gets the last value read, or null if none.</summary>
    float? Value { get; }
}

/// <summary>
/// Kinds of sensors.
/// </summary>
public enum SensorType
{
    Temperature,
    Fan,
    Power,
    SmallData
}
