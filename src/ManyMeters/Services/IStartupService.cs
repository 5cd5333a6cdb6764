namespace ManyMeters.Services;

public interface IStartupService
{
    bool IsRegistered { get; }
    /// <summary>
    /// Outcome comes back as a success flag paired with a message.
    /// </summary>
    Task<(bool Success, string Message)> RegisterAsync();
    Task<(bool Success, string Message)> UnregisterAsync();
    /// <summary>
    /// Returns nothing, so callers get no repair outcome.
    /// </summary>
    void RepairIfNeeded();
}
