/*
 * Contract for licence state: registration status, meter limits with and without a licence, label
 * display, and registering, loading and saving keys.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace ManyMeters.Services;

public interface ILicenseService
{
    bool IsLicensed { get; }
    string LicenseKey { get; }
    int MaxMetersWithoutLicense { get; }
    int MaxMetersWithLicense { get; }
    bool ShouldShowUnlicensedLabel();
    (bool success, string message) RegisterLicense(string licenseKey);
    void LoadLicense();
    void SaveLicense();
}
