using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ManyMeters.Services;

/// <summary>
/// P/Invoke wrapper for Windows PDH (Performance Data Helper) API.
/// </summary>
internal sealed class PdhQuery : IDisposable
{
    #region PDH constants

    private const uint PDH_FMT_DOUBLE = 0x00000200;
    private const uint ERROR_SUCCESS = 0;
    private const uint PDH_MORE_DATA = 0x800007D2;
    private const uint PDH_CSTATUS_VALID_DATA = 0x00000000;
    private const uint PDH_CSTATUS_NEW_DATA = 0x00000001;
    private const uint PDH_CSTATUS_NO_INSTANCE = 0x800007D1;

    #endregion

    #region PDH structures

    /// <summary>
    /// Explicit layout mirrors the native struct: status at offset 0 and a value union at offset 8.
    /// The double and long share that storage, and offset 8 keeps the 8-byte value aligned on both
    /// 32- and 64-bit.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    private struct PDH_FMT_COUNTERVALUE
    {
        [FieldOffset(0)]
        public uint CStatus;
        [FieldOffset(8)]
        public double doubleValue;
        [FieldOffset(8)]
        public long longValue;
    }

    /// <summary>
    /// The marshalled size of this struct is the stride used to walk the array buffer. szName
    /// points into that same buffer, so it is only valid until the buffer is freed.
    /// </summary>
    private struct PDH_FMT_COUNTERVALUE_ITEM
    {
        public IntPtr szName;
        public PDH_FMT_COUNTERVALUE FmtValue;
    }
    #endregion
    #region PDH API imports

    [DllImport("pdh.dll", CharSet = CharSet.Unicode)]
    private static extern uint PdhOpenQueryW(string? szDataSource, nint dwUserData, out nint phQuery);

    /// <summary>
    /// English counter names keep paths such as "\PhysicalDisk(*)\..." working whatever the system
    /// display language is.
    /// </summary>
    [DllImport("pdh.dll", CharSet = CharSet.Unicode)]
    private static extern uint PdhAddEnglishCounterW(nint hQuery, string szFullCounterPath, nint dwUserData, out nint phCounter);

    [DllImport("pdh.dll")]
    private static extern uint PdhCollectQueryData(nint hQuery);

    [DllImport("pdh.dll")]
    private static extern uint PdhGetFormattedCounterValue(nint hCounter, uint dwFormat, nint lpdwType, out PDH_FMT_COUNTERVALUE pValue);

    [DllImport("pdh.dll")]
    private static extern uint PdhCloseQuery(nint hQuery);

    [DllImport("pdh.dll", CharSet = CharSet.Unicode)]
    private static extern uint PdhExpandWildCardPathW(string? szDataSource, string szWildCardPath, nint mszExpandedPathList, ref uint pcchPathListLength, uint dwFlags);

    [DllImport("pdh.dll", CharSet = CharSet.Unicode)]
    private static extern uint PdhGetFormattedCounterArrayW(nint hCounter, uint dwFormat, ref uint lpdwBufferSize, out uint lpdwItemCount, nint itemBuffer);

    #endregion

    #region Instance fields

    private nint _hQuery;
    private bool _disposed;

    #endregion

    #region Constructor / Dispose

    /// <summary>
    /// Opens a PDH query.
    /// </summary>
    public PdhQuery()
    {
        // A null data source reads live data from the local machine. On failure the handle is
        // cleared because every other method treats 0 as a closed query.
        var status = PdhOpenQueryW(null, 0, out _hQuery);
        if (status != ERROR_SUCCESS)
        {
            _hQuery = 0;
            throw new InvalidOperationException($"PdhOpenQuery failed (0x{status:X8})");
        }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Adds a counter to the query.
    /// </summary>
    /// <param name="fullCounterPath">e.g. @"\Processor Information(0,0)\% Processor Performance"</param>
    /// <returns>PdhCounter, or null if failed</returns>
    public PdhCounter? AddCounter(string fullCounterPath)
    {
        // Once the query is closed or failed to open, every method returns null or an empty result
        // instead of throwing.
        if (_hQuery == 0)
            return null;

        // A bad path or an unknown object or counter gives null rather than an exception, so
        // callers can probe for optional counters.
        var status = PdhAddEnglishCounterW(_hQuery, fullCounterPath, 0, out var hCounter);
        if (status != ERROR_SUCCESS)
            return null;

        return new PdhCounter(hCounter, fullCounterPath);
    }

    /// <summary>
    /// Expands and adds a wildcard counter path.
    /// </summary>
    public List<PdhCounter> AddWildcardCounters(string wildcardPath, Func<string, bool>? filter = null)
    {
        var result = new List<PdhCounter>();
        if (_hQuery == 0)
            return result;

        // Get required buffer size
        uint pathListLength = 0;
        // This first call passes no buffer and only asks for the required length, in characters,
        // so PDH_MORE_DATA is the expected reply.
        uint status = PdhExpandWildCardPathW(null, wildcardPath, 0, ref pathListLength, 0);
        if (status != ERROR_SUCCESS && status != PDH_MORE_DATA)
            return result;  // No matching paths

        if (pathListLength == 0)
            return result;

        // The length counts UTF-16 characters, so bytes are twice that. For example, 150
        // characters need 300 bytes.
        var buffer = Marshal.AllocHGlobal((int)pathListLength * 2);
        try
        {
            status = PdhExpandWildCardPathW(null, wildcardPath, buffer, ref pathListLength, 0);
            if (status != ERROR_SUCCESS)
                return result;

            foreach (var expandedPath in ReadMultiSz(buffer, pathListLength))
            {
                // The filter runs before AddCounter, so rejected instances never get a counter
                // handle.
                if (filter == null || filter(expandedPath))
                {
                    var counter = AddCounter(expandedPath);
                    if (counter != null)
                        result.Add(counter);
                }
            }
        }
        finally
        {
            Marshal.FreeHGlobal(buffer);
        }

        return result;
    }

    /// <summary>
    /// Reads a null-terminated multi-SZ string list from unmanaged memory.
    /// </summary>
    private static IEnumerable<string> ReadMultiSz(nint buffer, uint charCount)
    {
        if (buffer == 0 || charCount == 0)
            yield break;

        int offset = 0;
        // offset counts characters, not bytes. Each string advances it by its length plus one
        // terminator, and an empty string marks the end of the list.
        while (offset < (int)charCount)
        {
            // Multiplying by 2 turns the character offset into a byte offset.
            var s = Marshal.PtrToStringUni(buffer + offset * 2);
            if (string.IsNullOrEmpty(s))
                yield break;
            yield return s;
            offset += s.Length + 1;
        }
    }

    /// <summary>
    /// Adds a wildcard array counter that returns all matching instances in one PDH call.
    /// </summary>
    /// <remarks>
    /// Unlike AddWildcardCounters (which expands into individual counters, one per instance),
    /// this returns a PdhWildcardCounter whose GetValues uses PdhGetFormattedCounterArray to
    /// fetch pairs of instance name + value in one call.
    /// Caller must supply the full wildcard path, e.g. @"\PhysicalDisk(*)\Avg. Disk sec/Read".
    /// </remarks>
    /// <param name="wildcardPath">Single-instance counter wildcard path.</param>
    /// <param name="objectExists">Returns true if the counter was added or the object exists without instances.</param>
    public PdhWildcardCounter? AddWildcardArrayCounter(string wildcardPath, out bool objectExists)
    {
        objectExists = false;
        if (_hQuery == 0)
            return null;

        // The wildcard stays a single counter handle, and its instances are resolved on each read
        // through the array API.
        var status = PdhAddEnglishCounterW(_hQuery, wildcardPath, 0, out var hCounter);
        if (status == ERROR_SUCCESS)
        {
            objectExists = true;
            return new PdhWildcardCounter(hCounter, wildcardPath);
        }

        // PDH_CSTATUS_NO_INSTANCE means the wildcard resolves but no item matches.
        objectExists = status == PDH_CSTATUS_NO_INSTANCE;
        return null;
    }

    /// <summary>
    /// Collects (samples) data from all registered counters.
    /// </summary>
    public void Collect()
    {
        if (_hQuery == 0)
            return;
        // The collect status is ignored. Reads that follow report failures through their own
        // per-value status.
        PdhCollectQueryData(_hQuery);
    }

    /// <summary>
    /// Formats and retrieves the value of a counter as a double.
    /// </summary>
    internal static double FormatValue(nint hCounter)
    {
        // Rate counters need two collected samples. A read before the second Collect has a
        // non-valid status and returns 0.
        var status = PdhGetFormattedCounterValue(hCounter, PDH_FMT_DOUBLE, 0, out var value);
        if (status != ERROR_SUCCESS)
            return 0;
        // Failure, invalid status, NaN and infinity all come back as 0, so callers cannot tell
        // them from a real zero.
        if (value.CStatus != PDH_CSTATUS_VALID_DATA && value.CStatus != PDH_CSTATUS_NEW_DATA)
            return 0;

        if (double.IsNaN(value.doubleValue) || double.IsInfinity(value.doubleValue))
            return 0;

        return value.doubleValue;
    }

    /// <summary>
    /// Reads all instances of a wildcard counter as (instance name, value) pairs using
    /// PdhGetFormattedCounterArray.
    /// </summary>
    internal static List<(string Name, double Value)> ReadFormattedArray(nint hCounter)
    {
        var result = new List<(string Name, double Value)>();

        uint bufferSize = 0;
        // The first pass sends a zero size and no buffer to learn the byte size. Later passes
        // retry because instances can appear between calls. If all four attempts report more data,
        // an empty list is returned.
        for (int attempt = 0; attempt < 4; attempt++)
        {
            nint buffer = 0;
            try
            {
                if (bufferSize > 0)
                    buffer = Marshal.AllocHGlobal((int)bufferSize);

                uint status = PdhGetFormattedCounterArrayW(hCounter, PDH_FMT_DOUBLE, ref bufferSize, out uint itemCount, buffer);
                // continue passes through finally, so the undersized buffer is freed before one of
                // the updated size is allocated.
                if (status == PDH_MORE_DATA)
                    continue;
                if (status != ERROR_SUCCESS)
                    return result;

                int itemSize = Marshal.SizeOf<PDH_FMT_COUNTERVALUE_ITEM>();
                for (uint i = 0; i < itemCount; i++)
                {
                    var item = Marshal.PtrToStructure<PDH_FMT_COUNTERVALUE_ITEM>(buffer + (int)(i * (uint)itemSize));
                    // Unlike FormatValue, instances with an invalid status are dropped, not
                    // reported as 0.
                    if (item.FmtValue.CStatus is not (PDH_CSTATUS_VALID_DATA or PDH_CSTATUS_NEW_DATA))
                        continue;
                    double v = item.FmtValue.doubleValue;
                    if (double.IsNaN(v) || double.IsInfinity(v))
                        continue;
                    // The name is copied out now because the pointer refers into the buffer that
                    // finally frees.
                    result.Add((Marshal.PtrToStringUni(item.szName) ?? string.Empty, v));
                }

                return result;
            }
            finally
            {
                if (buffer != 0)
                    Marshal.FreeHGlobal(buffer);
            }
        }

        return result;
    }

    /// <summary>
    /// Closes the PDH query handle used by this <see cref="PdhQuery"/>.
    /// </summary>
    public void Dispose()
    {
        if (_disposed)
            return;
        // The flag is set first, so a second Dispose does nothing.
        _disposed = true;

        if (_hQuery != 0)
        {
            // Closing the query also closes every counter added to it. Counter objects from this
            // query must not be read after Dispose.
            PdhCloseQuery(_hQuery);
            _hQuery = 0;
        }
    }

    #endregion
}

/// <summary>
/// Represents a single PDH counter instance for reading performance metrics.
/// </summary>
internal sealed class PdhCounter
{
    /// <summary>
    /// The owning PdhQuery controls this handle's lifetime, and this class never closes it.
    /// </summary>
    private readonly nint _hCounter;

    public string Path { get; }

    internal PdhCounter(nint handle, string path)
    {
        _hCounter = handle;
        Path = path;
    }

    /// <summary>
    /// Returns the formatted counter value as a double.
    /// </summary>
    public double GetValue() => PdhQuery.FormatValue(_hCounter);
}

/// <summary>
/// Represents a wildcard counter that returns all matching instances in one call.
/// </summary>
internal sealed class PdhWildcardCounter
{
    private readonly nint _hCounter;

    public string Path { get; }

    internal PdhWildcardCounter(nint handle, string path)
    {
        _hCounter = handle;
        Path = path;
    }

    /// <summary>
    /// Returns (instanceName, value) tuples for all current instances.
    /// </summary>
    public List<(string Name, double Value)> GetValues() => PdhQuery.ReadFormattedArray(_hCounter);
}
