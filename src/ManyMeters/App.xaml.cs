/*
 * Builds the service container when the application object is created. On startup it loads
 * settings, applies their language, loads the license, calls the startup service's RepairIfNeeded
 * and initializes metrics, and only then resolves and shows the main window. The order matters
 * because resolving MainWindow constructs MainViewModel, whose constructor already reads settings,
 * license limits and metric availability. On exit settings are saved and the metrics service is
 * disposed.
 */
using System.IO;
using System.Windows;
using ManyMeters.Helpers;
using ManyMeters.Layouts;
using ManyMeters.Services;
using ManyMeters.ViewModels;
using Microsoft.Extensions.DependencyInjection;

namespace ManyMeters;

public partial class App : Application
{
    public new static App Current => (App)Application.Current;

    public IServiceProvider Services { get; }

    /// <summary>
    /// 設定とライセンスの保存先 (%LOCALAPPDATA%\LormeRia\ManyMeters)
    /// </summary>
    public static string LocalAppFolder { get; } = Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "LormeRia", "ManyMeters");

    /// <summary>
    /// MSIX パッケージ内で動いているときだけ true（ストア版はライセンス不要）
    /// </summary>
    public static bool IsStoreApp { get; } = StartupService.IsPackaged;

    public App()
    {
        // Everything except SettingsWindow is a singleton, so both view models and all services
        // share one instance each; SettingsWindow is transient, so each resolve builds a new
        // window.
        var services = new ServiceCollection();
        services.AddSingleton<ISettingsService, SettingsService>();
        services.AddSingleton<ILicenseService, LicenseService>();
        services.AddSingleton<IStartupService, StartupService>();
        services.AddSingleton<IMetricsService, MetricsService>();
        services.AddSingleton<ILayoutEngine, LayoutEngine>();
        services.AddSingleton<MainViewModel>();
        services.AddSingleton<SettingsViewModel>();
        services.AddSingleton<MainWindow>();
        services.AddTransient<SettingsWindow>();
        Services = services.BuildServiceProvider();
    }

    protected override async void OnStartup(StartupEventArgs e)
    {
        base.OnStartup(e);

        var settingsService = Services.GetRequiredService<ISettingsService>();
        await settingsService.LoadAsync();
        LocalizationHelper.Initialize(settingsService.Settings.Language);
        Services.GetRequiredService<ILicenseService>().LoadLicense();
        Services.GetRequiredService<IStartupService>().RepairIfNeeded();
        await Services.GetRequiredService<IMetricsService>().InitializeAsync();

        MainWindow = Services.GetRequiredService<MainWindow>();
        MainWindow.Show();
    }

    protected override void OnExit(ExitEventArgs e)
    {
        // OnExit cannot await, so settings are saved synchronously before the metrics service
        // releases its hook and sources.
        Services.GetRequiredService<ISettingsService>().SaveSync();
        Services.GetRequiredService<IMetricsService>().Dispose();
        base.OnExit(e);
    }
}
