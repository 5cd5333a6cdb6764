/*
 * Keeps the application settings in memory and persists them as indented JSON in the local
 * application data folder, with `.tmp` and `.bak` files beside it. LoadAsync first repairs a
 * missing or unreadable file from one of those siblings, then reads it and migrates old needle and
 * color values. SaveAsync serializes on the caller's thread and hands the string to a background
 * task that waits 300 ms, so only the newest of several quick calls is written. SaveSync cancels
 * any pending save and writes at once. Both write paths go through one lock-guarded temp-write,
 * backup and move sequence.
 */
using System;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;
using ManyMeters.Models;

namespace ManyMeters.Services;

/// <summary>
/// Manages persistence of meter settings to a JSON file via debounced saves.
/// </summary>
public class SettingsService : ISettingsService
{
    /// <summary>
    /// The `.tmp` and `.bak` paths used by restore and write are this path with a suffix appended,
    /// so they always sit in the same folder.
    /// </summary>
    private static readonly string SettingsPath = Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
        "LormeRia", "ManyMeters", "settings.json");

    /// <summary>
    /// The same options are used for loading, backup validation and saving, so colors are always
    /// read and written through ColorJsonConverter as hex strings.
    /// </summary>
    private readonly JsonSerializerOptions _jsonOptions;
    /// <summary>
    /// Set before any awaited work, so a second LoadAsync call returns immediately even if the
    /// first one failed and fell back to defaults.
    /// </summary>
    private bool _loaded;
    private const int SaveDebounceMs = 300;
    /// <summary>
    /// Token of the newest pending debounced save; SaveAsync replaces it on every call, and both
    /// SaveAsync and SaveSync cancel it.
    /// </summary>
    private CancellationTokenSource? _saveDebounceCts;

    /// <inheritdoc />
    public ApplicationSettings Settings { get; private set; }

    /// <summary>
    /// Makes the background debounced write and SaveSync take turns, so their tmp, bak and move
    /// steps never interleave on the same files.
    /// </summary>
    private readonly object _saveLock = new object();

    /// <summary>
    /// Initializes a new instance of the <see cref="SettingsService"/> class.
    /// </summary>
    public SettingsService()
    {
        // Consumers get a usable default object before LoadAsync runs, and also when no file
        // exists.
        Settings = new ApplicationSettings();
        _jsonOptions = new JsonSerializerOptions
        {
            WriteIndented = true,
            Converters = { new ColorJsonConverter() }
        };
    }

    /// <inheritdoc />
    public async ValueTask LoadAsync()
    {
        if (_loaded) return;
        _loaded = true;

        // Any failure here, whether restoring, reading, parsing or migrating, replaces Settings
        // with fresh defaults rather than propagating.
        try
        {
            // Runs before the existence check below, so a missing, empty or unparseable
            // settings.json can be replaced by a valid backup first.
            TryRestoreSettingsIfNeeded();

            if (File.Exists(SettingsPath))
            {
                string json = await File.ReadAllTextAsync(SettingsPath);
                // A file whose JSON is the literal null deserializes to null, and the defaults are
                // then kept.
                ApplicationSettings? loaded = JsonSerializer.Deserialize<ApplicationSettings>(json, _jsonOptions);
                if (loaded is not null)
                {
                    Settings = loaded;
                    // Migration runs only on settings that came from disk; fresh defaults are
                    // never migrated.
                    MigrateDeprecatedNeedleTypes();
                }
            }
        }
        catch (Exception) { Settings = new ApplicationSettings(); }
    }

    /// <summary>
    /// Replaces the deprecated default needle type with Tapered, then with the design's default needle type.
    /// Also migrates old ArcColor default to the design's own default.
    /// </summary>
    private void MigrateDeprecatedNeedleTypes()
    {
        // Arc color treated as the old default; only an exact RGB match counts.
        var oldDefault = System.Windows.Media.Color.FromRgb(0x00, 0xFF, 0xA6);
        foreach (var meter in Settings.Meters)
        {
            // The enum's zero value marks a deprecated needle. The flag is kept so the
            // design-specific needle below overrides only these meters, never a needle the user
            // chose.
            bool deprecatedNeedle = meter.NeedleType == default(NeedleType);
            if (deprecatedNeedle)
                meter.NeedleType = NeedleType.Tapered;

            // Aurora is excluded even when it still has the old default arc color, so its arc
            // color is left as loaded.
            if (MeterDesignDefaults.HasArcColor(meter.DesignType) &&
                meter.ArcColor == oldDefault &&
                meter.DesignType != MeterDesignType.Aurora) // Aurora uses dynamic arc, keep default
            {
                meter.ArcColor = MeterDesignDefaults.GetDefaultArcColor(meter.DesignType);
            }

            // Example: a meter loaded with needle type zero gets Tapered, then its design's
            // default needle if the design defines one; if the design returns null it stays
            // Tapered.
            var desired = MeterDesignDefaults.GetDefaultNeedleType(meter.DesignType);
            if (desired.HasValue && deprecatedNeedle)
                meter.NeedleType = desired.Value;

            // Apply design-specific color scheme for meters still using generic defaults
            var designScheme = MeterDesignDefaults.GetDefaultColorScheme(meter.DesignType);
            // The design scheme replaces colors only when every one of the nine checked colors is
            // still at the generic default.
            if (designScheme is not null && IsAtGenericDefaultColors(meter))
                designScheme.ApplyTo(meter);
        }
    }

    /// <summary>
    /// Checks if the meter's color properties still have generic (MeterConfiguration constructor) defaults.
    /// Only returns true if all colors match the constructor defaults, meaning the user hasn't customized them.
    /// </summary>
    private static bool IsAtGenericDefaultColors(MeterConfiguration meter)
    {
        // Nine exact comparisons; changing even one color keeps the meter out of the design
        // scheme. These values are the same ones preset 1 in ApplyColorPreset sets.
        return meter.NeedleColor == System.Windows.Media.Colors.Red &&
               meter.ShaftColor == System.Windows.Media.Color.FromRgb(0x70, 0x70, 0x70) &&
               meter.BackgroundInside == System.Windows.Media.Color.FromRgb(0x66, 0x66, 0x66) &&
               meter.BackgroundOutside == System.Windows.Media.Color.FromRgb(0x22, 0x22, 0x22) &&
               meter.ModeColor == System.Windows.Media.Color.FromRgb(0xB0, 0xB0, 0xB0) &&
               meter.ScaleWhite == System.Windows.Media.Color.FromRgb(0xA0, 0xA0, 0xA0) &&
               meter.ScaleRed == System.Windows.Media.Color.FromRgb(0xF0, 0x10, 0x10) &&
               meter.ScaleValue == System.Windows.Media.Color.FromRgb(0xF0, 0xF0, 0xF0) &&
               meter.BorderColor == System.Windows.Media.Color.FromRgb(0x55, 0x55, 0x55);
    }

    /// <summary>
    /// A restore is wanted when settings.json is missing, empty, deserializes to null, or throws
    /// while being read or parsed. A healthy file is therefore parsed here and again in LoadAsync.
    /// </summary>
    private void TryRestoreSettingsIfNeeded()
    {
        var bakPath = SettingsPath + ".bak";
        var tmpPath = SettingsPath + ".tmp";

        bool needsRestore = false;

        if (!File.Exists(SettingsPath))
        {
            needsRestore = true;
        }
        else
        {
            try
            {
                if (new FileInfo(SettingsPath).Length == 0)
                {
                    needsRestore = true;
                }
                else
                {
                    var json = File.ReadAllText(SettingsPath);
                    var parsed = JsonSerializer.Deserialize<ApplicationSettings>(json, _jsonOptions);
                    if (parsed == null)
                        needsRestore = true;
                }
            }
            catch
            {
                needsRestore = true;
            }
        }

        if (!needsRestore)
            return;

        // Try restore from settings.json.bak first, then settings.json.tmp
        foreach (var candidate in new[] { bakPath, tmpPath })
        {
            // The first candidate that passes validation wins. If neither is valid, nothing is
            // changed and LoadAsync keeps the defaults.
            if (TryRestoreFromBackup(candidate))
                return;
        }
    }

    /// <summary>
    /// A candidate must exist, be non-empty and deserialize to a non-null object; any exception
    /// makes it count as unusable.
    /// </summary>
    private bool TryRestoreFromBackup(string backupPath)
    {
        if (!File.Exists(backupPath))
            return false;

        try
        {
            if (new FileInfo(backupPath).Length == 0)
                return false;

            var json = File.ReadAllText(backupPath);
            var parsed = JsonSerializer.Deserialize<ApplicationSettings>(json, _jsonOptions);
            if (parsed == null)
                return false;

            // The backup is copied rather than moved, so it stays available if the restored file
            // is damaged again.
            File.Copy(backupPath, SettingsPath, overwrite: true);
            return true;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Debounce-saves settings on a background thread. Coalesces rapid changes (under 300 ms apart).
    /// </summary>
    public ValueTask SaveAsync()
    {
        // Serialize on the calling thread (UI thread) — Settings and its collections
        // are not thread-safe, so background reads would see inconsistent state.
        string? json = SerializeSettings();
        // If serialization fails, the save is dropped silently and any earlier pending save stays
        // scheduled.
        if (json is null) return ValueTask.CompletedTask;

        // Cancelling the previous wait makes it the coalescing point. Example: calls at 0, 100 and
        // 250 ms write once, the third call's JSON, at about 550 ms.
        _saveDebounceCts?.Cancel();
        _saveDebounceCts?.Dispose();

        var cts = new CancellationTokenSource();
        _saveDebounceCts = cts;

        // Fire-and-forget: the returned ValueTask completes before anything is written, and write
        // errors are swallowed.
        _ = Task.Run(async () =>
        {
            try
            {
                await Task.Delay(SaveDebounceMs, cts.Token).ConfigureAwait(false);
                // Checked again after the delay, because a newer SaveAsync or SaveSync may have
                // cancelled this save just as the wait ended.
                if (cts.IsCancellationRequested) return;
                // The token goes along so the write can be skipped if it is cancelled while
                // waiting for the lock.
                WriteJsonToDisk(json, cts.Token);
            }
            catch (OperationCanceledException) { }
            catch (Exception) { }
        });

        return ValueTask.CompletedTask;
    }

    private string? SerializeSettings()
    {
        try
        {
            return JsonSerializer.Serialize(Settings, _jsonOptions);
        }
        catch (Exception) { return null; }
    }

    /// <summary>
    /// Synchronous save used during exit. Bypasses debounce for immediate persistence.
    /// </summary>
    public void SaveSync()
    {
        // Only pending debounced writes are stopped. A write already holding the lock finishes
        // first, and this newer JSON then replaces it.
        _saveDebounceCts?.Cancel();

        string? json = SerializeSettings();
        if (json is null) return;
        // Uses the default token, so this write is never skipped by the cancellation check.
        WriteJsonToDisk(json);
    }

    /// <summary>
    /// Order of steps: write and flush `.tmp`, copy the current file to `.bak`, then move `.tmp`
    /// over settings.json. At every point either a complete settings file or a restorable sibling
    /// exists.
    /// </summary>
    private void WriteJsonToDisk(string json, CancellationToken cancellation = default)
    {
        lock (_saveLock)
        {
            // A debounced save cancelled while it waited (by a newer save) must not overwrite it
            if (cancellation.IsCancellationRequested) return;
            try
            {
                var dir = Path.GetDirectoryName(SettingsPath);
                if (dir != null && !Directory.Exists(dir)) Directory.CreateDirectory(dir);

                var tmpPath = SettingsPath + ".tmp";
                var bakPath = SettingsPath + ".bak";

                try
                {
                    // 1. Write to a temp file and flush to disk
                    var bytes = System.Text.Encoding.UTF8.GetBytes(json);
                    // WriteThrough plus Flush(true) push the bytes to disk before the move, so the
                    // file that replaces settings.json is complete.
                    using (var fs = new FileStream(tmpPath, FileMode.Create, FileAccess.Write, FileShare.None, bufferSize: 4096,
                                                   FileOptions.WriteThrough))
                    {
                        fs.Write(bytes, 0, bytes.Length);
                        fs.Flush(flushToDisk: true);
                    }

                    // 2. Validate the temp file
                    if (File.Exists(tmpPath) && new FileInfo(tmpPath).Length > 0)
                    {
                        // 3. Keep the current settings.json as a backup
                        if (File.Exists(SettingsPath))
                        {
                            // If this copy fails it is ignored, and `.bak` keeps an older version.
                            try { File.Copy(SettingsPath, bakPath, overwrite: true); } catch (Exception) { }
                        }

                        // 4. Atomically replace/move temp to final settings.json
                        try
                        {
                            // Replaces settings.json in a single move, so readers never see a
                            // half-written file.
                            File.Move(tmpPath, SettingsPath, overwrite: true);
                        }
                        catch (Exception)
                        {
                            // Fallback to backup if move failed
                            if (File.Exists(bakPath) && !File.Exists(SettingsPath))
                            {
                                // Puts the backup back only when the failed move left no
                                // settings.json at all.
                                try { File.Copy(bakPath, SettingsPath, overwrite: true); } catch { }
                            }
                        }
                    }
                }
                finally
                {
                    // Clean up temp file if it somehow still exists
                    try { if (File.Exists(tmpPath)) File.Delete(tmpPath); } catch { }
                }
            }
            catch (Exception) { }
        }
    }

    /// <inheritdoc />
    public void ApplyColorPreset(int presetIndex, MeterConfiguration config)
    {
        // Neon design only takes needle and mode colors from presets 1-3
        if (config.DesignType == MeterDesignType.Neon)
        {
            // Neon presets change only the needle and mode colors and return early, so the design
            // scheme override below is never applied to Neon. Other indices change nothing.
            switch (presetIndex)
            {
                case 1: // magenta/cyan
                    config.NeedleColor = System.Windows.Media.Color.FromRgb(0xFF, 0x00, 0xFF);
                    config.ModeColor = System.Windows.Media.Color.FromRgb(0x00, 0xFF, 0xFF);
                    break;
                case 2: // yellow/green
                    config.NeedleColor = System.Windows.Media.Color.FromRgb(0xFF, 0xFF, 0x00);
                    config.ModeColor = System.Windows.Media.Color.FromRgb(0x00, 0xFF, 0x00);
                    break;
                case 3: // purple/blue
                    config.NeedleColor = System.Windows.Media.Color.FromRgb(0xAA, 0x00, 0xFF);
                    config.ModeColor = System.Windows.Media.Color.FromRgb(0x00, 0xAA, 0xFF);
                    break;
            }
            return;
        }

        // Generic preset color schemes (indices 1-3)
        switch (presetIndex)
        {
            // Preset 1 repeats the generic constructor defaults. For any index, including ones
            // with no case, the design's own color scheme, if any, is applied afterwards and wins.
            case 1: // Black Red White
                config.NeedleColor = System.Windows.Media.Color.FromRgb(0xFF, 0x00, 0x00);
                config.ShaftColor = System.Windows.Media.Color.FromRgb(0x70, 0x70, 0x70);
                config.BackgroundInside = System.Windows.Media.Color.FromRgb(0x66, 0x66, 0x66);
                config.BackgroundOutside = System.Windows.Media.Color.FromRgb(0x22, 0x22, 0x22);
                config.ModeColor = System.Windows.Media.Color.FromRgb(0xB0, 0xB0, 0xB0);
                config.ScaleWhite = System.Windows.Media.Color.FromRgb(0xA0, 0xA0, 0xA0);
                config.ScaleRed = System.Windows.Media.Color.FromRgb(0xF0, 0x10, 0x10);
                config.ScaleValue = System.Windows.Media.Color.FromRgb(0xF0, 0xF0, 0xF0);
                config.BorderColor = System.Windows.Media.Color.FromRgb(0x55, 0x55, 0x55);
                break;
            case 2: // Green
                config.NeedleColor = System.Windows.Media.Color.FromRgb(0xE0, 0x00, 0x00);
                config.ShaftColor = System.Windows.Media.Color.FromRgb(0x30, 0x50, 0x30);
                config.BackgroundInside = System.Windows.Media.Color.FromRgb(0x30, 0x30, 0x70);
                config.BackgroundOutside = System.Windows.Media.Color.FromRgb(0x10, 0x10, 0x10);
                config.ModeColor = System.Windows.Media.Color.FromRgb(0x30, 0xA0, 0x30);
                config.ScaleWhite = System.Windows.Media.Color.FromRgb(0x20, 0xE0, 0x20);
                config.ScaleRed = System.Windows.Media.Color.FromRgb(0xFF, 0x30, 0x00);
                config.ScaleValue = System.Windows.Media.Color.FromRgb(0x40, 0xF0, 0x40);
                config.BorderColor = System.Windows.Media.Color.FromRgb(0x40, 0x50, 0x40);
                break;
            case 3: // Blue
                config.NeedleColor = System.Windows.Media.Color.FromRgb(0x00, 0xAA, 0xFF);
                config.ShaftColor = System.Windows.Media.Color.FromRgb(0x40, 0x40, 0x40);
                config.BackgroundInside = System.Windows.Media.Color.FromRgb(0x1A, 0x1A, 0x1A);
                config.BackgroundOutside = System.Windows.Media.Color.FromRgb(0x00, 0x00, 0x00);
                config.ModeColor = System.Windows.Media.Color.FromRgb(0x80, 0x80, 0x80);
                config.ScaleWhite = System.Windows.Media.Color.FromRgb(0x60, 0x60, 0x60);
                config.ScaleRed = System.Windows.Media.Color.FromRgb(0xC0, 0x00, 0x00);
                config.ScaleValue = System.Windows.Media.Color.FromRgb(0xA0, 0xA0, 0xA0);
                config.BorderColor = System.Windows.Media.Color.FromRgb(0x30, 0x30, 0x30);
                break;
        }
        // Override with design-specific color scheme (applied AFTER presets so design colors win)
        MeterDesignDefaults.GetDefaultColorScheme(config.DesignType)?.ApplyTo(config);
    }

    /// <inheritdoc />
    public void ResetToDefaults()
    {
        // Changes memory only; the file is rewritten on the next SaveAsync or SaveSync.
        Settings = new ApplicationSettings();
    }

    #region JSON Converters

    /// <summary>
    /// Writes #RRGGBB and drops alpha, so a color with alpha 0x80 and RGB 10,20,30 (hex) is saved
    /// as "#102030" and reads back opaque.
    /// </summary>
    private class ColorJsonConverter : JsonConverter<System.Windows.Media.Color>
    {
        public override System.Windows.Media.Color Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            var hex = reader.GetString();
            // A null or empty string reads as black instead of failing.
            if (string.IsNullOrEmpty(hex)) return System.Windows.Media.Colors.Black;
            // An unparseable string throws here. In LoadAsync that resets all settings to
            // defaults, and during restore checks it marks the file as needing restore.
            return (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(hex);
        }

        public override void Write(Utf8JsonWriter writer, System.Windows.Media.Color value, JsonSerializerOptions options)
        {
            writer.WriteStringValue($"#{value.R:X2}{value.G:X2}{value.B:X2}");
        }
    }

    #endregion
}
