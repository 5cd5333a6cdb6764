/*
 * Keeps one array slot per MetricType for the latest raw value, the highest value seen and an
 * availability flag. InitializeAsync installs a keyboard hook on the caller's thread, then opens
 * PDH counters, LibreHardwareMonitor, memory, network and battery readers on a pool thread and
 * records which metrics work. Every read takes _lock and calls EnsureSample, which refreshes only
 * the sources behind metrics that are both available and active; GetMetricValue then scales the
 * raw value to a 0–100 needle. SetActiveMetrics narrows the active set, and Dispose removes the
 * hook and closes PDH and the hardware library.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using LibreHardwareMonitor.Hardware;
using ManyMeters.Helpers;
using ManyMeters.Models;
using LhmSensorType = LibreHardwareMonitor.Hardware.SensorType;

namespace ManyMeters.Services;

/// <summary>
/// Samples system metrics from PDH, network statistics, LibreHardwareMonitor and Win32,
/// and serves them as needle values (0-100) and raw values.
/// </summary>
/// <remarks>
/// One sample serves every read made within <see cref="SampleMaxAgeMs"/>, so all meters of one
/// update tick share it. Every source fails soft: a missing source makes its metrics unavailable.
/// </remarks>
public class MetricsService : IMetricsService
{
    #region Win32 imports

    /// <summary>
    /// Win32 values: hook id 13 selects the low-level keyboard hook, the two messages are key-down
    /// and system-key-down, and 255 is the BatteryLifePercent value for an unknown level.
    /// </summary>
    private const int WH_KEYBOARD_LL = 13;
    private const int WM_KEYDOWN = 0x0100;
    private const int WM_SYSKEYDOWN = 0x0104;
    private const byte BatteryUnknown = 255;

    private delegate nint LowLevelKeyboardProc(int nCode, nint wParam, nint lParam);

    /// <summary>
    /// Sequential layout in the native field order; GlobalMemoryStatusEx requires dwLength to hold
    /// the struct size before the call.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct MEMORYSTATUSEX
    {
        public uint dwLength;
        public uint dwMemoryLoad;
        public ulong ullTotalPhys;
        public ulong ullAvailPhys;
        public ulong ullTotalPageFile;
        public ulong ullAvailPageFile;
        public ulong ullTotalVirtual;
        public ulong ullAvailVirtual;
        public ulong ullAvailExtendedVirtual;
    }

    /// <summary>
    /// Mirrors the native power status struct field by field; only BatteryLifePercent is read.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct SYSTEM_POWER_STATUS
    {
        public byte ACLineStatus;
        public byte BatteryFlag;
        public byte BatteryLifePercent;
        public byte SystemStatusFlag;
        public int BatteryLifeTime;
        public int BatteryFullLifeTime;
    }

    [DllImport("kernel32.dll")]
    [return: MarshalAs(UnmanagedType.Bool)]
    private static extern bool GlobalMemoryStatusEx(ref MEMORYSTATUSEX lpBuffer);

    [DllImport("kernel32.dll")]
    [return: MarshalAs(UnmanagedType.Bool)]
    private static extern bool GetSystemPowerStatus(out SYSTEM_POWER_STATUS lpSystemPowerStatus);

    [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
    private static extern nint GetModuleHandleW(string? lpModuleName);

    /// <summary>
    /// A thread id of 0 makes the hook global to the desktop; the call returns 0 on failure.
    /// </summary>
    [DllImport("user32.dll")]
    private static extern nint SetWindowsHookExW(int idHook, LowLevelKeyboardProc lpfn, nint hMod, uint dwThreadId);

    [DllImport("user32.dll")]
    [return: MarshalAs(UnmanagedType.Bool)]
    private static extern bool UnhookWindowsHookEx(nint hhk);

    [DllImport("user32.dll")]
    private static extern nint CallNextHookEx(nint hhk, int nCode, nint wParam, nint lParam);

    #endregion

    #region Fields

    /// <summary>
    /// All reads within 50 ms reuse one sample; for example, ten meters each asking for a needle
    /// and a raw value in one timer tick trigger a single sampling pass.
    /// </summary>
    private const double SampleMaxAgeMs = 50;
    /// <summary>
    /// Wildcard paths cover every engine instance; ReadEngineUsage groups them by the text after
    /// engtype_.
    /// </summary>
    private const string GpuEnginePath = @"\GPU Engine(*)\Utilization Percentage";
    private const string NpuEnginePath = @"\NPU Engine(*)\Utilization Percentage";

    /// <summary>
    /// The PDH-backed metrics, used to decide whether a Collect is needed and to mark them all
    /// unavailable if PDH setup throws.
    /// </summary>
    private static readonly MetricType[] PdhMetrics =
    {
        MetricType.CpuUsage, MetricType.CpuFrequency, MetricType.DiskUsage, MetricType.DiskRead,
        MetricType.DiskWrite, MetricType.PageFileUsage, MetricType.GpuUsage, MetricType.NpuUsage,
        MetricType.ProcessCount
    };

    /// <summary>
    /// The arrays below are indexed by (int)MetricType, so the enum values must run from 0 to
    /// MetricCount - 1 without gaps.
    /// </summary>
    private static readonly int MetricCount = Enum.GetValues<MetricType>().Length;

    /// <summary>
    /// Guards every field below except _keyPresses, which the hook callback changes through
    /// Interlocked outside the lock.
    /// </summary>
    private readonly object _lock = new object();
    private readonly double[] _raw = new double[MetricCount];
    /// <summary>
    /// Never reset, so each "max observed" scale only grows for the service's lifetime.
    /// </summary>
    private readonly double[] _maxSeen = new double[MetricCount];
    private readonly bool[] _available = new bool[MetricCount];
    /// <summary>
    /// Null until SetActiveMetrics is called, which means every available metric is sampled.
    /// </summary>
    private HashSet<MetricType>? _activeMetrics;
    /// <summary>
    /// 0 means there is no valid sample, which makes the next read sample.
    /// </summary>
    private long _lastSampleTimestamp;
    private bool _initialized;
    private bool _disposed;

    private PdhQuery? _pdh;
    private PdhCounter? _cpuUsage, _cpuPerformance, _cpuFrequency, _diskTime, _diskIdle;
    private PdhCounter? _diskRead, _diskWrite, _pageFile, _processes;
    private PdhWildcardCounter? _gpuEngine, _npuEngine;
    /// <summary>
    /// True when the PDH object exists although it had no instances yet; the counter may then be
    /// null and is added again later.
    /// </summary>
    private bool _gpuEngineExists, _npuEngineExists;

    private Computer? _computer;
    private IHardware? _cpuHardware, _gpuHardware;
    private ISensor? _cpuTemperature, _gpuTemperature, _gpuFan, _gpuPower, _gpuMemoryUsed, _gpuMemoryTotal;

    /// <summary>
    /// Last byte counts per interface id, the baseline for the next rate calculation.
    /// </summary>
    private Dictionary<string, (long Sent, long Received)> _lastNetworkBytes = new();
    private long _lastNetworkTimestamp;
    private double _linkSpeedKBps;

    /// <summary>
    /// The delegate is held in a field so the garbage collector cannot collect it while native code
    /// still calls it.
    /// </summary>
    private LowLevelKeyboardProc? _keyboardProc;
    private nint _keyboardHook;
    private int _keyPresses;
    private long _lastKeyTimestamp;

    #endregion

    #region Initialization

    /// <summary>
    /// Installs the keyboard hook on the calling (UI) thread, then opens every source in the background.
    /// </summary>
    public async ValueTask InitializeAsync()
    {
        // _initialized is set before the first await, so a second call returns at once instead of
        // opening the sources twice.
        if (_initialized || _disposed)
            return;
        _initialized = true;

        // A low-level hook is called on the thread that installed it, which must pump messages;
        // the pool thread used below has no message loop.
        InstallKeyboardHook();

        await Task.Run(() =>
        {
            // Holding the lock for the whole setup makes any read arriving meanwhile wait until
            // availability is known.
            lock (_lock)
            {
                // Dispose may have run while this work item was queued; then nothing is opened.
                if (_disposed)
                    return;
                InitializePdh();
                InitializeHardware();
                // Memory, network and battery are probed with a first sample whose success decides
                // availability. The network probe only stores byte baselines, so its first rates
                // come from the next sample.
                SetAvailable(TryRun(SampleMemory), MetricType.PhysicalMemory, MetricType.VirtualMemory);
                SetAvailable(TryRun(SampleNetwork), MetricType.NetworkUsage, MetricType.NetworkSend, MetricType.NetworkReceive);
                SetAvailable(TryRun(SampleBattery), MetricType.BatteryLevel);
                // Discards any sample taken before initialization so the first later read samples
                // every source anew.
                _lastSampleTimestamp = 0;
            }
        });
    }

    /// <summary>
    /// Installs the low-level keyboard hook; the calling thread's message loop serves it.
    /// </summary>
    private void InstallKeyboardHook()
    {
        try
        {
            _keyboardProc = KeyboardHookCallback;
            // GetModuleHandleW(null) gives this process's module handle; a failed install leaves
            // 0, which marks KeyboardActivity unavailable.
            _keyboardHook = SetWindowsHookExW(WH_KEYBOARD_LL, _keyboardProc, GetModuleHandleW(null), 0);
        }
        catch (Exception)
        {
            _keyboardHook = 0;
        }

        // Starts the first key-rate window at hook installation.
        _lastKeyTimestamp = Stopwatch.GetTimestamp();
        SetAvailable(_keyboardHook != 0, MetricType.KeyboardActivity);
    }

    /// <summary>
    /// Opens the PDH query and adds every counter once.
    /// </summary>
    private void InitializePdh()
    {
        try
        {
            _pdh = new PdhQuery();
            // AddCounter yields null for a counter it cannot add, so the older processor-time
            // counter serves as fallback.
            _cpuUsage = _pdh.AddCounter(@"\Processor Information(_Total)\% Processor Utility")
                        ?? _pdh.AddCounter(@"\Processor(_Total)\% Processor Time");
            _cpuPerformance = _pdh.AddCounter(@"\Processor Information(_Total)\% Processor Performance");
            _cpuFrequency = _pdh.AddCounter(@"\Processor Information(_Total)\Processor Frequency");
            _diskTime = _pdh.AddCounter(@"\PhysicalDisk(_Total)\% Disk Time");
            // The idle-time counter is added only when % Disk Time is missing; usage is then 100
            // minus idle.
            _diskIdle = _diskTime == null ? _pdh.AddCounter(@"\PhysicalDisk(_Total)\% Idle Time") : null;
            _diskRead = _pdh.AddCounter(@"\PhysicalDisk(_Total)\Disk Read Bytes/sec");
            _diskWrite = _pdh.AddCounter(@"\PhysicalDisk(_Total)\Disk Write Bytes/sec");
            _pageFile = _pdh.AddCounter(@"\Paging File(_Total)\% Usage");
            _processes = _pdh.AddCounter(@"\System\Processes");
            _gpuEngine = _pdh.AddWildcardArrayCounter(GpuEnginePath, out _gpuEngineExists);
            _npuEngine = _pdh.AddWildcardArrayCounter(NpuEnginePath, out _npuEngineExists);
            // Rate and percentage counters need two collections to produce a value, so this first
            // Collect gives the first sampling pass its baseline.
            _pdh.Collect();

            SetAvailable(_cpuUsage != null, MetricType.CpuUsage);
            SetAvailable(_cpuPerformance != null && _cpuFrequency != null, MetricType.CpuFrequency);
            SetAvailable(_diskTime != null || _diskIdle != null, MetricType.DiskUsage);
            SetAvailable(_diskRead != null, MetricType.DiskRead);
            SetAvailable(_diskWrite != null, MetricType.DiskWrite);
            SetAvailable(_pageFile != null, MetricType.PageFileUsage);
            SetAvailable(_processes != null, MetricType.ProcessCount);
            // Counted as available even without a counter when the object exists, since
            // ReadEngineUsage adds the counter once instances appear.
            SetAvailable(_gpuEngine != null || _gpuEngineExists, MetricType.GpuUsage);
            SetAvailable(_npuEngine != null || _npuEngineExists, MetricType.NpuUsage);
        }
        catch (Exception)
        {
            // Any exception during setup marks every PDH metric unavailable.
            SetAvailable(false, PdhMetrics);
        }
    }

    /// <summary>
    /// Opens LibreHardwareMonitor and picks the CPU and GPU sensors; opening may fail without its driver.
    /// </summary>
    private void InitializeHardware()
    {
        try
        {
            // Only CPU and GPU hardware is enabled.
            _computer = new Computer { IsCpuEnabled = true, IsGpuEnabled = true };
            _computer.Open();

            _cpuHardware = _computer.Hardware.FirstOrDefault(h => h.HardwareType == HardwareType.Cpu);
            _gpuHardware = _computer.Hardware
                .Where(h => h.HardwareType is HardwareType.GpuNvidia or HardwareType.GpuAmd or HardwareType.GpuIntel)
                .OrderBy(h => h.HardwareType == HardwareType.GpuIntel) // prefer a discrete GPU
                .FirstOrDefault();
            // Updating once fills sensor values before the lookups and the first read.
            _cpuHardware?.Update();
            _gpuHardware?.Update();

            // Name parts are tried in order and the empty string matches any name, so a CPU
            // without a Package sensor falls to Tctl, then Core, then any temperature sensor.
            _cpuTemperature = FindSensor(_cpuHardware, LhmSensorType.Temperature, "Package", "Tctl", "Core", "");
            _gpuTemperature = FindSensor(_gpuHardware, LhmSensorType.Temperature, "Core", "");
            _gpuFan = FindSensor(_gpuHardware, LhmSensorType.Fan, "");
            _gpuPower = FindSensor(_gpuHardware, LhmSensorType.Power, "Package", "");
            _gpuMemoryUsed = FindSensor(_gpuHardware, LhmSensorType.SmallData, "GPU Memory Used", "Memory Used");
            _gpuMemoryTotal = FindSensor(_gpuHardware, LhmSensorType.SmallData, "GPU Memory Total", "Memory Total");
        }
        catch (Exception)
        {
            // On failure every hardware sensor is dropped so its metrics are reported unavailable
            // below.
            _cpuHardware = _gpuHardware = null;
            _cpuTemperature = _gpuTemperature = _gpuFan = _gpuPower = _gpuMemoryUsed = _gpuMemoryTotal = null;
        }

        SetAvailable(_cpuTemperature != null, MetricType.CpuTemperature);
        SetAvailable(_gpuTemperature != null, MetricType.GpuTemperature);
        SetAvailable(_gpuFan != null, MetricType.GpuFanSpeed);
        SetAvailable(_gpuPower != null, MetricType.GpuPower);
        SetAvailable(_gpuMemoryUsed != null && _gpuMemoryTotal != null, MetricType.GpuMemory);
    }

    /// <summary>
    /// Returns the first sensor of the given type whose name contains the earliest matching name part.
    /// </summary>
    private static ISensor? FindSensor(IHardware? hardware, LhmSensorType type, params string[] nameParts)
    {
        if (hardware == null)
            return null;

        // Priority follows the order of nameParts, not the order of the sensors; within one part,
        // the first sensor in hardware order wins.
        foreach (var part in nameParts)
        {
            var sensor = hardware.Sensors.FirstOrDefault(s =>
                s.SensorType == type && s.Name.Contains(part, StringComparison.OrdinalIgnoreCase));
            if (sensor != null)
                return sensor;
        }
        return null;
    }

    #endregion

    #region Sampling

    /// <summary>
    /// Takes a new sample unless the last one is younger than <see cref="SampleMaxAgeMs"/>.
    /// </summary>
    private void EnsureSample()
    {
        // Skips when disposed or when the last sample is under 50 ms old; a timestamp of 0 always
        // forces sampling.
        if (_disposed || (_lastSampleTimestamp != 0 &&
            Stopwatch.GetElapsedTime(_lastSampleTimestamp).TotalMilliseconds < SampleMaxAgeMs))
            return;

        // _pdh is checked because SamplePdh dereferences it, and it is null after Dispose or when
        // creating the query failed.
        if (_pdh != null && Needs(PdhMetrics))
            TryRun(SamplePdh);
        // Hardware, memory and network results are not used for availability; if a sampler throws,
        // the previous values stay in place.
        if (Needs(MetricType.CpuTemperature, MetricType.GpuTemperature, MetricType.GpuFanSpeed, MetricType.GpuPower, MetricType.GpuMemory))
            TryRun(SampleHardware);
        if (Needs(MetricType.PhysicalMemory, MetricType.VirtualMemory))
            TryRun(SampleMemory);
        if (Needs(MetricType.NetworkUsage, MetricType.NetworkSend, MetricType.NetworkReceive))
            TryRun(SampleNetwork);
        // A failed battery read clears its availability, and because Needs then returns false for
        // it, the battery is not read again.
        if (Needs(MetricType.BatteryLevel))
            SetAvailable(TryRun(SampleBattery), MetricType.BatteryLevel);
        if (Needs(MetricType.KeyboardActivity))
            SampleKeyboard();

        // Stamped even when a source failed, so failures are not retried until the 50 ms window
        // ends.
        _lastSampleTimestamp = Stopwatch.GetTimestamp();
    }

    /// <summary>
    /// Returns true if any of the metrics is available and shown (all are shown before <see cref="SetActiveMetrics"/>).
    /// </summary>
    private bool Needs(params MetricType[] metrics) =>
        metrics.Any(m => _available[(int)m] && (_activeMetrics == null || _activeMetrics.Contains(m)));

    private bool SamplePdh()
    {
        // One Collect refreshes every counter in the query before the values are read.
        _pdh!.Collect();

        if (_cpuUsage != null)
            SetRaw(MetricType.CpuUsage, Math.Clamp(_cpuUsage.GetValue(), 0, 100));
        if (_cpuPerformance != null && _cpuFrequency != null)
            SetRaw(MetricType.CpuFrequency, _cpuFrequency.GetValue() * _cpuPerformance.GetValue() / 100);
        if (_diskTime != null)
            SetRaw(MetricType.DiskUsage, Math.Clamp(_diskTime.GetValue(), 0, 100));
        else if (_diskIdle != null)
            SetRaw(MetricType.DiskUsage, Math.Clamp(100 - _diskIdle.GetValue(), 0, 100));
        if (_diskRead != null)
            SetRaw(MetricType.DiskRead, _diskRead.GetValue() / 1024);
        if (_diskWrite != null)
            SetRaw(MetricType.DiskWrite, _diskWrite.GetValue() / 1024);
        if (_pageFile != null)
            SetRaw(MetricType.PageFileUsage, Math.Clamp(_pageFile.GetValue(), 0, 100));
        if (_processes != null)
            SetRaw(MetricType.ProcessCount, _processes.GetValue());
        // Engine counters are read only when shown, since reading an absent counter may add it
        // again.
        if (Needs(MetricType.GpuUsage))
            SetRaw(MetricType.GpuUsage, ReadEngineUsage(ref _gpuEngine, GpuEnginePath, _gpuEngineExists));
        if (Needs(MetricType.NpuUsage))
            SetRaw(MetricType.NpuUsage, ReadEngineUsage(ref _npuEngine, NpuEnginePath, _npuEngineExists));
        return true;
    }

    /// <summary>
    /// Sums engine utilization per engine type (instance names end in "engtype_3D" etc.) and returns the highest.
    /// </summary>
    /// <remarks>If the object existed without instances, adds the counter again until instances appear.</remarks>
    private double ReadEngineUsage(ref PdhWildcardCounter? counter, string path, bool objectExists)
    {
        // Without a counter usage reads 0; if the object exists the counter is added again, and
        // its values are read from the next sample on.
        if (counter == null)
        {
            if (objectExists)
                counter = _pdh!.AddWildcardArrayCounter(path, out _);
            return 0;
        }

        // Example: two 3D instances at 30 and 25 and one VideoDecode instance at 40 give 3D 55 and
        // VideoDecode 40, so 55 is returned; names without engtype_ are grouped by their whole
        // name.
        var perEngineType = new Dictionary<string, double>();
        foreach (var (name, value) in counter.GetValues())
        {
            int index = name.IndexOf("engtype_", StringComparison.OrdinalIgnoreCase);
            string engineType = index >= 0 ? name[(index + "engtype_".Length)..] : name;
            perEngineType[engineType] = perEngineType.GetValueOrDefault(engineType) + value;
        }
        // No instances gives 0, and the busiest type is clamped into 0–100.
        return perEngineType.Count == 0 ? 0 : Math.Clamp(perEngineType.Values.Max(), 0, 100);
    }

    private bool SampleHardware()
    {
        // Each device is updated only when one of its metrics is shown; the others keep their last
        // sensor values.
        if (Needs(MetricType.CpuTemperature))
            _cpuHardware?.Update();
        if (Needs(MetricType.GpuTemperature, MetricType.GpuFanSpeed, MetricType.GpuPower, MetricType.GpuMemory))
            _gpuHardware?.Update();

        SetRaw(MetricType.CpuTemperature, _cpuTemperature?.Value ?? 0);
        SetRaw(MetricType.GpuTemperature, _gpuTemperature?.Value ?? 0);
        SetRaw(MetricType.GpuFanSpeed, _gpuFan?.Value ?? 0);
        SetRaw(MetricType.GpuPower, _gpuPower?.Value ?? 0);
        double total = _gpuMemoryTotal?.Value ?? 0;
        // Used over total as a percentage, e.g. 3072 of 8192 gives 37.5; a total that is 0 or
        // missing gives 0.
        SetRaw(MetricType.GpuMemory, total > 0 ? Math.Clamp(100 * (_gpuMemoryUsed?.Value ?? 0) / total, 0, 100) : 0);
        return true;
    }

    private bool SampleMemory()
    {
        var status = new MEMORYSTATUSEX { dwLength = (uint)Marshal.SizeOf<MEMORYSTATUSEX>() };
        if (!GlobalMemoryStatusEx(ref status))
            return false;

        SetRaw(MetricType.PhysicalMemory, Math.Clamp(status.dwMemoryLoad, 0, 100));
        // Uses the commit values as (total − available) / total, e.g. 10 of 40 GB available gives
        // 75 %; a zero total gives 0.
        SetRaw(MetricType.VirtualMemory, status.ullTotalPageFile == 0 ? 0
            : Math.Clamp(100.0 * (status.ullTotalPageFile - status.ullAvailPageFile) / status.ullTotalPageFile, 0, 100));
        return true;
    }

    /// <summary>
    /// Reads byte counters of the up, non-loopback, non-tunnel interfaces; rates come from deltas per interface.
    /// </summary>
    private bool SampleNetwork()
    {
        long now = Stopwatch.GetTimestamp();
        long sent = 0, received = 0, linkBitsPerSecond = 0;
        var current = new Dictionary<string, (long Sent, long Received)>();

        foreach (var nic in NetworkInterface.GetAllNetworkInterfaces())
        {
            // Only interfaces that are up and neither loopback nor tunnel count toward bytes and
            // link speed.
            if (nic.OperationalStatus != OperationalStatus.Up ||
                nic.NetworkInterfaceType is NetworkInterfaceType.Loopback or NetworkInterfaceType.Tunnel)
                continue;

            var stats = nic.GetIPStatistics();
            // Keyed by interface id; an interface seen for the first time adds no bytes until the
            // next sample.
            current[nic.Id] = (stats.BytesSent, stats.BytesReceived);
            // Speed is in bits per second; unknown speeds at 0 or below are left out of the sum.
            if (nic.Speed > 0)
                linkBitsPerSecond += nic.Speed;
            if (_lastNetworkBytes.TryGetValue(nic.Id, out var last))
            {
                // Negative deltas, as after a counter reset, count as 0.
                sent += Math.Max(0, stats.BytesSent - last.Sent);
                received += Math.Max(0, stats.BytesReceived - last.Received);
            }
        }

        // The first call has no previous timestamp, so its rates are 0.
        double seconds = _lastNetworkTimestamp == 0 ? 0 : Stopwatch.GetElapsedTime(_lastNetworkTimestamp, now).TotalSeconds;
        // Example: 2,048,000 bytes sent over 2 s gives 1000 KB/s.
        double sendKBps = seconds > 0 ? sent / 1024.0 / seconds : 0;
        double receiveKBps = seconds > 0 ? received / 1024.0 / seconds : 0;
        SetRaw(MetricType.NetworkSend, sendKBps);
        SetRaw(MetricType.NetworkReceive, receiveKBps);
        SetRaw(MetricType.NetworkUsage, sendKBps + receiveKBps);
        // Bits per second to KB/s; a single 1 Gbit/s link gives about 122,070 KB/s, the scale for
        // the network needles.
        _linkSpeedKBps = linkBitsPerSecond / 8.0 / 1024;
        // Replacing the map drops interfaces that went away.
        _lastNetworkBytes = current;
        _lastNetworkTimestamp = now;
        return true;
    }

    /// <summary>
    /// Reads the battery level; returns false if there is no battery (BatteryLifePercent 255).
    /// </summary>
    private bool SampleBattery()
    {
        if (!GetSystemPowerStatus(out var status) || status.BatteryLifePercent == BatteryUnknown)
            return false;

        SetRaw(MetricType.BatteryLevel, Math.Clamp((int)status.BatteryLifePercent, 0, 100));
        return true;
    }

    private void SampleKeyboard()
    {
        long now = Stopwatch.GetTimestamp();
        // Reads and zeroes the count in one step, so presses the hook adds in between are kept for
        // the next window.
        int presses = Interlocked.Exchange(ref _keyPresses, 0);
        double seconds = Stopwatch.GetElapsedTime(_lastKeyTimestamp, now).TotalSeconds;
        // Example: 12 presses over 3 s give 4 per second.
        SetRaw(MetricType.KeyboardActivity, seconds > 0 ? presses / seconds : 0);
        _lastKeyTimestamp = now;
    }

    private nint KeyboardHookCallback(int nCode, nint wParam, nint lParam)
    {
        // Negative codes are only passed on; every key-down, system key-down included, adds one
        // press.
        if (nCode >= 0 && (wParam == WM_KEYDOWN || wParam == WM_SYSKEYDOWN))
            Interlocked.Increment(ref _keyPresses);
        // Passing every event on keeps keys reaching other hooks and applications.
        return CallNextHookEx(_keyboardHook, nCode, wParam, lParam);
    }

    /// <summary>
    /// Turns any exception from a sampler into false, which callers treat as unavailable or ignore.
    /// </summary>
    private static bool TryRun(Func<bool> sample)
    {
        try
        {
            return sample();
        }
        catch (Exception)
        {
            return false;
        }
    }

    private void SetRaw(MetricType metric, double value)
    {
        _raw[(int)metric] = value;
        // Updating the running maximum here makes every sampled value part of the "max observed"
        // scale.
        _maxSeen[(int)metric] = Math.Max(_maxSeen[(int)metric], value);
    }

    private void SetAvailable(bool available, params MetricType[] metrics)
    {
        foreach (var metric in metrics)
            _available[(int)metric] = available;
    }

    /// <summary>
    /// The uint cast turns negative values into large ones, so one comparison rejects both ends;
    /// None is never sampled.
    /// </summary>
    private static bool IsKnown(MetricType metric) => metric != MetricType.None && (uint)metric < (uint)MetricCount;

    #endregion

    #region IMetricsService

    /// <inheritdoc />
    public ValueTask<double> GetMetricValueAsync(MetricType metricType) => ValueTask.FromResult(GetMetricValue(metricType));

    /// <inheritdoc />
    public ValueTask<double> GetRawMetricValueAsync(MetricType metricType) => ValueTask.FromResult(GetRawMetricValue(metricType));

    /// <summary>
    /// Returns the needle value (0-100): percentages as they are, °C over 100 °C,
    /// network rates over the link speed, and other rates, counts, RPM, W and MHz over the highest seen.
    /// </summary>
    public double GetMetricValue(MetricType metricType)
    {
        if (!IsKnown(metricType))
            return 0;

        lock (_lock)
        {
            EnsureSample();
            int i = (int)metricType;
            // Max-observed example: disk read peaked at 50,000 KB/s and now reads 12,500, so the
            // needle shows 25; the first nonzero reading shows 100. Temperatures fall to the
            // default and use raw °C directly, so 65 °C shows 65.
            double value = metricType switch
            {
                MetricType.NetworkUsage or MetricType.NetworkSend or MetricType.NetworkReceive =>
                    _linkSpeedKBps > 0 ? 100 * _raw[i] / _linkSpeedKBps : 0,
                MetricType.DiskRead or MetricType.DiskWrite or MetricType.ProcessCount or MetricType.KeyboardActivity or
                MetricType.CpuFrequency or MetricType.GpuFanSpeed or MetricType.GpuPower =>
                    _maxSeen[i] > 0 ? 100 * _raw[i] / _maxSeen[i] : 0,
                _ => _raw[i]
            };
            // Temperatures above 100 °C and rates above the link speed end up at 100.
            return Math.Clamp(value, 0, 100);
        }
    }

    /// <summary>
    /// Returns the value in the unit given by <see cref="GetMetricUnit"/>.
    /// </summary>
    public double GetRawMetricValue(MetricType metricType)
    {
        if (!IsKnown(metricType))
            return 0;

        lock (_lock)
        {
            EnsureSample();
            // Unlike GetMetricValue, no scaling or clamping is applied.
            return _raw[(int)metricType];
        }
    }

    /// <summary>
    /// Limits sampling to the sources that the shown meters need.
    /// </summary>
    public void SetActiveMetrics(IEnumerable<MetricType> activeMetrics)
    {
        lock (_lock)
        {
            // The set is copied, so later changes to the caller's sequence do not affect sampling;
            // resetting the timestamp makes newly shown metrics sample on the next read.
            _activeMetrics = new HashSet<MetricType>(activeMetrics);
            _lastSampleTimestamp = 0;
        }
    }

    /// <inheritdoc />
    public string GetMetricUnit(MetricType metricType) => metricType switch
    {
        MetricType.CpuUsage or MetricType.PhysicalMemory or MetricType.VirtualMemory or MetricType.DiskUsage or
        MetricType.GpuUsage or MetricType.GpuMemory or MetricType.PageFileUsage or MetricType.BatteryLevel or
        MetricType.NpuUsage => "%",
        MetricType.CpuFrequency => "MHz",
        MetricType.CpuTemperature or MetricType.GpuTemperature => "°C",
        MetricType.DiskRead or MetricType.DiskWrite or MetricType.NetworkUsage or MetricType.NetworkSend or
        MetricType.NetworkReceive => "KB/s",
        MetricType.GpuFanSpeed => "RPM",
        MetricType.GpuPower => "W",
        _ => ""
    };

    /// <inheritdoc />
    public string GetMetricName(MetricType metricType)
    {
        // The language is read at each call, so names follow LocalizationHelper's current setting.
        bool isJa = LocalizationHelper.IsJapanese;
        return metricType switch
        {
            MetricType.CpuUsage => "CPU",
            MetricType.PhysicalMemory => "RAM",
            MetricType.VirtualMemory => isJa ? "仮想メモリ" : "VMem",
            MetricType.DiskUsage => isJa ? "ディスク" : "Disk",
            MetricType.NetworkUsage => isJa ? "ネット" : "Net",
            MetricType.GpuUsage => "GPU",
            MetricType.GpuMemory => "VRAM",
            MetricType.GpuTemperature => isJa ? "GPU温度" : "GPU Temp",
            MetricType.CpuTemperature => isJa ? "CPU温度" : "CPU Temp",
            MetricType.KeyboardActivity => isJa ? "キー" : "Keys",
            MetricType.CpuFrequency => isJa ? "CPU周波数" : "CPU Clock",
            MetricType.DiskRead => isJa ? "ディスク読込" : "Disk R",
            MetricType.DiskWrite => isJa ? "ディスク書込" : "Disk W",
            MetricType.NetworkSend => isJa ? "送信" : "Net Up",
            MetricType.NetworkReceive => isJa ? "受信" : "Net Down",
            MetricType.PageFileUsage => isJa ? "ページファイル" : "Page File",
            MetricType.GpuFanSpeed => isJa ? "GPUファン" : "GPU Fan",
            MetricType.GpuPower => isJa ? "GPU電力" : "GPU Power",
            MetricType.BatteryLevel => isJa ? "バッテリー" : "Battery",
            MetricType.ProcessCount => isJa ? "プロセス" : "Procs",
            MetricType.NpuUsage => "NPU",
            _ => ""
        };
    }

    /// <inheritdoc />
    public string GetMetricDescription(MetricType metricType)
    {
        bool isJa = LocalizationHelper.IsJapanese;
        return metricType switch
        {
            MetricType.CpuUsage => isJa ? "CPU全体の使用率です。" : "Overall CPU usage.",
            MetricType.PhysicalMemory => isJa ? "物理メモリの使用率です。" : "Physical memory in use.",
            MetricType.VirtualMemory => isJa ? "コミット済み仮想メモリの使用率です。" : "Committed virtual memory against the commit limit.",
            MetricType.DiskUsage => isJa ? "全ディスクがビジーだった時間の割合です。" : "Share of time the disks were busy.",
            MetricType.NetworkUsage => isJa ? "送受信の合計速度（リンク速度比）です。" : "Combined send and receive rate against the link speed.",
            MetricType.GpuUsage => isJa ? "最も忙しいGPUエンジンの使用率です。" : "Usage of the busiest GPU engine type.",
            MetricType.GpuMemory => isJa ? "GPU専用メモリの使用率です。" : "GPU memory in use against its total.",
            MetricType.GpuTemperature => isJa ? "GPUコアの温度です。" : "GPU core temperature.",
            MetricType.CpuTemperature => isJa ? "CPUパッケージの温度です。" : "CPU package temperature.",
            MetricType.KeyboardActivity => isJa ? "1秒あたりのキー入力回数です。" : "Key presses per second.",
            MetricType.CpuFrequency => isJa ? "CPUの実効動作周波数です。" : "Effective CPU clock frequency.",
            MetricType.DiskRead => isJa ? "全ディスクの読み込み速度です。" : "Read rate of all disks.",
            MetricType.DiskWrite => isJa ? "全ディスクの書き込み速度です。" : "Write rate of all disks.",
            MetricType.NetworkSend => isJa ? "ネットワークの送信速度です。" : "Network send rate.",
            MetricType.NetworkReceive => isJa ? "ネットワークの受信速度です。" : "Network receive rate.",
            MetricType.PageFileUsage => isJa ? "ページファイルの使用率です。" : "Page file usage.",
            MetricType.GpuFanSpeed => isJa ? "GPUファンの回転数です。" : "GPU fan speed.",
            MetricType.GpuPower => isJa ? "GPUの消費電力です。" : "GPU power draw.",
            MetricType.BatteryLevel => isJa ? "バッテリーの残量です。" : "Remaining battery charge.",
            MetricType.ProcessCount => isJa ? "実行中のプロセス数です。" : "Number of running processes.",
            MetricType.NpuUsage => isJa ? "NPUの使用率です。" : "NPU usage.",
            _ => ""
        };
    }

    /// <inheritdoc />
    public string GetNormalizationType(MetricType metricType) => metricType switch
    {
        MetricType.None => "",
        MetricType.CpuTemperature or MetricType.GpuTemperature => "Temperature / 100 °C",
        MetricType.NetworkUsage or MetricType.NetworkSend or MetricType.NetworkReceive => "Link speed",
        MetricType.DiskRead or MetricType.DiskWrite or MetricType.ProcessCount or MetricType.KeyboardActivity or
        MetricType.CpuFrequency or MetricType.GpuFanSpeed or MetricType.GpuPower => "Max observed",
        _ => "Percent"
    };

    /// <inheritdoc />
    public bool IsMetricAvailable(MetricType metricType)
    {
        if (!IsKnown(metricType))
            return false;

        // Read under the lock because initialization and battery sampling write these flags.
        lock (_lock)
            return _available[(int)metricType];
    }

    #endregion

    #region Dispose

    /// <summary>
    /// Removes the keyboard hook and closes the PDH query and LibreHardwareMonitor.
    /// </summary>
    public void Dispose()
    {
        // Taking the lock makes Dispose wait for a running sample or initialization; _disposed
        // then stops later samples and a still-queued initialization.
        lock (_lock)
        {
            if (_disposed)
                return;
            _disposed = true;

            try
            {
                // Errors while unhooking or closing the hardware library are ignored so the rest
                // of the cleanup still runs.
                if (_keyboardHook != 0)
                    UnhookWindowsHookEx(_keyboardHook);
            }
            catch (Exception)
            {
            }
            _keyboardHook = 0;

            _pdh?.Dispose();
            _pdh = null;

            try
            {
                _computer?.Close();
            }
            catch (Exception)
            {
            }
            _computer = null;
        }
        GC.SuppressFinalize(this);
    }

    #endregion
}
