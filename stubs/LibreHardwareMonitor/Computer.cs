// Stand-in for LibreHardwareMonitorLib that reports no sensors: Open() finds no hardware.
using System.Collections.Generic;

namespace LibreHardwareMonitor.Hardware;

/// <summary>
/// Opens the enabled hardware groups and lists the hardware found (always none here).
/// </summary>
public class Computer
{
    /// <summary>Gets or sets whether CPUs are read.</summary>
    public bool IsCpuEnabled { get; set; }

    /// <summary>Gets or sets whether GPUs are read.</summary>
    public bool IsGpuEnabled { get; set; }

    /// <summary>Gets the hardware found by <see cref="Open"/>; always empty here.</summary>
    public IList<IHardware> Hardware { get; } = new List<IHardware>();

    /// <summary>Looks for hardware; finds none.</summary>
    public void Open()
    {
    }

    /// <summary>Releases the hardware.</summary>
    public void Close()
    {
    }
}
