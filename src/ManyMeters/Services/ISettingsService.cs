/*
 * Contract exposing the app's settings object, with async load and save, a synchronous save, a
 * reset to defaults and colour presets applied to one meter's configuration.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using ManyMeters.Models;

namespace ManyMeters.Services;

public interface ISettingsService
{
    ApplicationSettings Settings { get; }
    ValueTask LoadAsync();
    ValueTask SaveAsync();
    void SaveSync();
    void ApplyColorPreset(int presetIndex, MeterConfiguration config);
    void ResetToDefaults();
}
