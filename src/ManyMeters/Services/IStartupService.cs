namespace ManyMeters.Services;

public interface IStartupService
{
    bool IsRegistered { get; }
    Task<(bool Ok, string? Error)> RegisterAsync();
    Task<(bool Ok, string? Error)> UnregisterAsync();
    void RepairIfNeeded();
}
