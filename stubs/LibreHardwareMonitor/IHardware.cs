// Stand-in for LibreHardwareMonitorLib that reports no sensors.
namespace LibreHardwareMonitor.Hardware;

/// <summary>
/// A piece of hardware and its sensors.
/// </summary>
public interface IHardware
{
    /// <summary>Gets the kind of hardware.</summary>
    HardwareType HardwareType { get; }

    /// <summary>Gets the sensors of this hardware.</summary>
    ISensor[] Sensors { get; }

    /// <summary>Reads new values into the sensors.</summary>
    void Update();
}

/// <summary>
/// Kinds of hardware.
/// </summary>
public enum HardwareType
{
    Cpu,
    GpuNvidia,
    GpuAmd,
    GpuIntel
}
