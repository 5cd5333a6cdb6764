using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ManyMeters.Helpers;

namespace ManyMeters.Services;

/// <summary>
/// Manages the application's auto-start on user login via a .lnk shortcut
/// to explorer.exe (startup path), which correctly finds the installed app
/// regardless of package version or MS Store hash changes.
/// </summary>
public class StartupService : IStartupService
{
    private const string AppTitle = "ManyMeters";
    private const string AppIdInManifest = "App"; // Entry point ID in AppxManifest.xml

    // Win32 error codes
    private const int ERROR_SUCCESS = 0;
    private const int ERROR_INSUFFICIENT_BUFFER = 122;
    private const int APPMODEL_ERROR_NO_PACKAGE = 15700;

    private readonly string _lnkFile;

    [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
    private static extern int GetCurrentPackageFamilyName(ref uint packageFamilyNameLength, StringBuilder packageFamilyName);

    /// <summary>
    /// Returns the PackageFamilyName of the current process, or null if not running under MSIX.
    /// </summary>
    private static string? GetPackageFamilyName()
    {
        uint len = 0;
        // The first call with zero length only asks for the size. A packaged process answers
        // ERROR_INSUFFICIENT_BUFFER and sets len, including the terminator.
        int rc = GetCurrentPackageFamilyName(ref len, null!);
        // An unpackaged process gets APPMODEL_ERROR_NO_PACKAGE. Any other unexpected code is also
        // treated as unpackaged.
        if (rc == APPMODEL_ERROR_NO_PACKAGE)
            return null;
        if (rc != ERROR_INSUFFICIENT_BUFFER)
            return null;
        var sb = new StringBuilder((int)len);
        rc = GetCurrentPackageFamilyName(ref len, sb);
        if (rc != ERROR_SUCCESS)
            return null;
        return sb.ToString();
    }

    /// <summary>True when the process is running inside an MSIX package container.</summary>
    public static bool IsPackaged => GetPackageFamilyName() is not null;

    /// <summary>
    /// Path to explorer.exe. The startup shortcut points to
    /// this with args "shell:AppsFolder\{PackageFamilyName}!App", which
    /// correctly launches MSIX apps regardless of version/hash changes.
    /// </summary>
    private static string ExplorerPath =>
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), "explorer.exe");

    /// <summary>Initializes the startup service with the appropriate shortcut path.</summary>
    public StartupService()
    {
        // The per-user Startup folder affects only the current user and needs no elevation.
        var startupFolder = Environment.GetFolderPath(Environment.SpecialFolder.Startup);
        _lnkFile = Path.Combine(startupFolder, "ManyMeters.lnk");
    }

    /// <summary>
    /// Whether the application is registered to auto-start.
    /// </summary>
    public bool IsRegistered => File.Exists(_lnkFile);

    /// <summary>
    /// Registers auto-start by creating a .lnk shortcut to explorer.exe with
    /// the package startup URI.  This points to the stable entry-point path
    /// rather than the version-specific WindowsApps directory.
    /// </summary>
    public async Task<(bool Success, string Message)> RegisterAsync()
    {
        try
        {
            string? pfn = GetPackageFamilyName();
            string target;
            string? args;
            if (pfn is not null)
            {
                // MSIX: launch via explorer.exe shell:AppsFolder URI — always current
                target = ExplorerPath;
                // The family name carries no version, so the shortcut still resolves after
                // updates.
                args = $"shell:AppsFolder\\{pfn}!{AppIdInManifest}";
            }
            else
            {
                // Portable EXE: target the exe directly
                target = GetExecutablePath();
                args = null;
            }

            // CreateShortcut blocks while it joins its STA thread, and Task.Run keeps the caller's
            // thread free meanwhile.
            await Task.Run(() => CreateShortcut(_lnkFile, target, args));

            // Success is judged by the file existing afterwards, not only by the COM calls
            // returning.
            if (File.Exists(_lnkFile))
            {
                return (true, LocalizationHelper.GetString("MsgStartupRegistered"));
            }

            return (false, LocalizationHelper.GetString("MsgStartupRegisterFailed"));
        }
        catch (Exception ex)
        {
            return (false, LocalizationHelper.GetString("MsgStartupRegisterFailedDetail", ex.Message));
        }
    }

    /// <summary>
    /// Removes auto-start by deleting the .lnk shortcut.
    /// </summary>
    public async Task<(bool Success, string Message)> UnregisterAsync()
    {
        try
        {
            if (File.Exists(_lnkFile))
            {
                await Task.Run(() => File.Delete(_lnkFile));
                return (true, LocalizationHelper.GetString("MsgStartupRemoved"));
            }

            // A missing shortcut counts as removed, so unregistering twice still succeeds.
            return (true, LocalizationHelper.GetString("MsgStartupRemoved"));
        }
        catch (IOException ex)
        {
            return (false, LocalizationHelper.GetString("MsgStartupRemoveFailed", ex.Message));
        }
        catch (Exception ex)
        {
            return (false, LocalizationHelper.GetString("MsgStartupRemoveFailed", $"({ex.Message})"));
        }
    }

    /// <summary>
    /// Checks if the shortcut points to a stale WindowsApps path and
    /// rebuilds it for the current PackageFamilyName.
    /// Call this on startup to handle MS Store updates transparently.
    /// </summary>
    public void RepairIfNeeded()
    {
        try
        {
            string? pfn = GetPackageFamilyName();
            if (pfn is null) return; // portable build — nothing to repair
            if (!File.Exists(_lnkFile)) return;

            string? currentTarget = ReadShortcutTarget(_lnkFile);
            // An unreadable shortcut is left untouched.
            if (currentTarget is null) return;

            // Detect stale WindowsApps paths: contains \WindowsApps\ but is
            // not our explorer.exe target
            bool isStale = currentTarget.Contains("\\WindowsApps\\", StringComparison.OrdinalIgnoreCase);
            // Targets outside WindowsApps, such as explorer.exe or a portable exe, are never
            // rebuilt.
            if (!isStale) return;

            // Rebuild shortcut pointing to explorer.exe with current PFN
            CreateShortcut(_lnkFile, ExplorerPath, $"shell:AppsFolder\\{pfn}!{AppIdInManifest}");
        }
        catch
        {
            // Best-effort; silent failure is acceptable for a repair step
        }
    }

    #region Shortcut helpers (WScript.Shell COM)

    /// <summary>
    /// Creates a .lnk shortcut using WScript.Shell. Runs on an STA thread
    /// since COM apartment requirements demand single-threaded apartment.
    /// </summary>
    private static void CreateShortcut(string lnkPath, string targetPath, string? arguments)
    {
        Exception? error = null;
        // Exceptions on the STA thread are captured and rethrown on the caller, so COM failures
        // surface as ordinary exceptions.
        var thread = new Thread(() =>
        {
            try { CreateShortcutCore(lnkPath, targetPath, arguments); }
            catch (Exception ex) { error = ex; }
        });
        thread.SetApartmentState(ApartmentState.STA);
        // A background thread does not keep the process alive at exit.
        thread.IsBackground = true;
        thread.Start();
        // The caller blocks until the shortcut has been saved or has failed.
        thread.Join();
        if (error is not null) throw error;
    }

    /// <summary>
    /// Late-bound COM call to WScript.Shell.CreateShortcut,
    /// setting TargetPath and Arguments, then saving.
    /// </summary>
    private static void CreateShortcutCore(string lnkPath, string targetPath, string? arguments)
    {
        Type? shellType = Type.GetTypeFromProgID("WScript.Shell");
        if (shellType is null)
            throw new InvalidOperationException("WScript.Shell is not available.");

        // Late binding through the ProgID needs no interop assembly.
        object? shell = Activator.CreateInstance(shellType);
        if (shell is null)
            throw new InvalidOperationException("Failed to create WScript.Shell instance.");

        try
        {
            object? link = shellType.InvokeMember(
                "CreateShortcut",
                System.Reflection.BindingFlags.InvokeMethod,
                null, shell, new object[] { lnkPath });
            // CreateShortcut on an existing path loads that shortcut, so Save overwrites it in
            // place.
            if (link is null) throw new InvalidOperationException("Failed to create shortcut object.");

            try
            {
                Type linkType = link.GetType();
                linkType.InvokeMember("TargetPath",
                    System.Reflection.BindingFlags.SetProperty,
                    null, link, new object[] { targetPath });

                // Arguments is always set, empty for null, so switching to a portable target
                // clears the old shell:AppsFolder arguments.
                linkType.InvokeMember("Arguments",
                    System.Reflection.BindingFlags.SetProperty,
                    null, link, new object[] { arguments ?? "" });

                linkType.InvokeMember("Save",
                    System.Reflection.BindingFlags.InvokeMethod,
                    null, link, null);
            }
            finally
            {
                // The link is released before the shell that created it.
                Marshal.ReleaseComObject(link);
            }
        }
        finally
        {
            Marshal.ReleaseComObject(shell);
        }
    }

    /// <summary>
    /// Reads the TargetPath from an existing shortcut (.lnk).
    /// </summary>
    private static string? ReadShortcutTarget(string lnkPath)
    {
        // Every failure leaves null, and callers treat null as "leave the shortcut alone".
        string? result = null;
        var thread = new Thread(() =>
        {
            object? shell = null;
            object? link = null;
            try
            {
                Type? shellType = Type.GetTypeFromProgID("WScript.Shell");
                if (shellType is null) return;
                shell = Activator.CreateInstance(shellType);
                if (shell is null) return;

                link = shellType.InvokeMember(
                    "CreateShortcut",
                    System.Reflection.BindingFlags.InvokeMethod,
                    null, shell, new object[] { lnkPath });
                if (link is null) return;

                result = link.GetType().InvokeMember("TargetPath",
                    System.Reflection.BindingFlags.GetProperty,
                    null, link, null) as string;
            }
            catch
            {
                // best-effort
            }
            finally
            {
                if (link is not null) Marshal.ReleaseComObject(link);
                if (shell is not null) Marshal.ReleaseComObject(shell);
            }
        });
        thread.SetApartmentState(ApartmentState.STA);
        thread.IsBackground = true;
        thread.Start();
        thread.Join();
        return result;
    }

    private static string GetExecutablePath()
    {
        // For a portable single-file EXE, Environment.ProcessPath is the exe
        string? exePath = Environment.ProcessPath;
        if (string.IsNullOrEmpty(exePath))
        {
            // Location is empty for single-file apps, which is why there is a further fallback.
            exePath = System.Reflection.Assembly.GetExecutingAssembly().Location;
        }

        if (string.IsNullOrEmpty(exePath))
        {
            // The last resort assumes the exe in the base directory has this exact name.
            exePath = Path.Combine(AppContext.BaseDirectory, "ManyMeters.exe");
        }

        return exePath;
    }

    #endregion
}
