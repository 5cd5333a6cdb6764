/*
 * Enumerations naming the app's choices of colour preset, layout, meter design, metric, needle
 * shape, text size, needle motion and value-display timing.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace ManyMeters.Models;

/// <summary>
/// Numbered from 1, so default(ColorPresetType), which is 0, is not a named member.
/// </summary>
public enum ColorPresetType { Normal = 1, Illumination = 2, Dark = 3 }

public enum LayoutArrangement { Normal, Compact, Stacked }

public enum LayoutDirection { Horizontal, Vertical }

public enum MeterLayout { Horizontal, Vertical, Grid2x5, Grid5x2, Grid3x3, Compact2Rows, Stacked2Rows }

/// <summary>
/// MeterControl.NeedleStrokeFactors has an entry for every member, so a new member needs one there
/// as well.
/// </summary>
public enum MeterDesignType
{
    Classic, Modern, Vortex, ClassicCustom, Neon, Gauge, Sport, Retro,
    Luxury, Eclipse, Racing, Carbon, Stealth, Plasma, Titanium, HUD,
    Inferno, Arctic, Midnight, Forge, Phantom, Quantum, Origami, Aurora,
    Bioluminescent, SolarFlare, Rainbow, VU, Aviation, Tachometer, Pressure,
    Holographic, Neural, Tron, Hyperspeed, Mercury
}

public enum MetricType
{
    None, CpuUsage, PhysicalMemory, VirtualMemory, DiskUsage, NetworkUsage,
    GpuUsage, GpuMemory, GpuTemperature, CpuTemperature, KeyboardActivity,
    CpuFrequency, DiskRead, DiskWrite, NetworkSend, NetworkReceive,
    PageFileUsage, GpuFanSpeed, GpuPower, BatteryLevel, ProcessCount, NpuUsage
}

public enum NeedleType
{
    Arrow, Line, Tapered, Diamond, Stick, StickOver, StickTaper, StickTaperOver,
    Custom, Dagger, Broadhead, Thin
}

public enum TextSize { Small, Medium, Large }

public enum NeedleMovement { Smooth, Instant }

public enum ValueDisplayMode { SyncWithNeedle, RealTime }
