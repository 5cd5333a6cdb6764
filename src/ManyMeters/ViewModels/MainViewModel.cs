/*
 * Turns the settings into meter view models, their positions and the window's size, place and
 * look, and drives two dispatcher timers: one pulls values from the metrics service, the other
 * animates every needle. Refresh runs in the constructor and again whenever settings change; it
 * reuses existing meters by index and tells the metrics service which metrics are shown. The view
 * model also saves the window position after a drag and opens the single settings window.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ManyMeters.Layouts;
using ManyMeters.Services;
using Microsoft.Extensions.DependencyInjection;

namespace ManyMeters.ViewModels;

/// <summary>
/// メインウィンドウ（メーター表示）ViewModel
/// </summary>
public partial class MainViewModel : ObservableObject
{
    // MeterControl の描画単位（100×100）
    private const double MeterUnitSize = 100;

    private readonly ISettingsService _settingsService;
    private readonly ILicenseService _licenseService;
    private readonly IMetricsService _metricsService;
    private readonly ILayoutEngine _layoutEngine;
    /// <summary>
    /// Both timers run on the UI thread; Refresh sets their intervals from UpdateInterval and
    /// RenderInterval.
    /// </summary>
    private readonly DispatcherTimer _updateTimer = new();
    private readonly DispatcherTimer _renderTimer = new();
    private SettingsWindow? _settingsWindow;

    public ObservableCollection<MeterViewModel> Meters { get; } = new();

    [ObservableProperty]
    private double _windowWidth;

    [ObservableProperty]
    private double _windowHeight;

    [ObservableProperty]
    private double _windowLeft;

    [ObservableProperty]
    private double _windowTop;

    [ObservableProperty]
    private bool _topMost;

    [ObservableProperty]
    private double _opacity = 1.0;

    [ObservableProperty]
    private double _meterScale = 1.0;

    public MainViewModel(ISettingsService settingsService, ILicenseService licenseService,
        IMetricsService metricsService, ILayoutEngine layoutEngine)
    {
        _settingsService = settingsService;
        _licenseService = licenseService;
        _metricsService = metricsService;
        _layoutEngine = layoutEngine;

        _updateTimer.Tick += (_, _) => UpdateValues();
        _renderTimer.Tick += (_, _) =>
        {
            foreach (var meter in Meters)
                meter.AnimateNeedle();
        };

        // Refresh runs before the timers start, so the first ticks already use the configured
        // intervals and meters.
        Refresh();
        _updateTimer.Start();
        _renderTimer.Start();
    }

    /// <summary>
    /// 設定を読み直し、メーター・ウィンドウ・タイマー間隔を反映する（設定画面から変更のたびに呼ばれる）
    /// </summary>
    public void Refresh()
    {
        var settings = _settingsService.Settings;
        // The license decides how many meters show; for example with a limit of 4 and six enabled
        // meters, the first four enabled ones in settings order appear.
        int maxMeters = _licenseService.IsLicensed
            ? _licenseService.MaxMetersWithLicense
            : _licenseService.MaxMetersWithoutLicense;
        // Disabled meters are filtered before Take, so they never use up a slot.
        var configs = settings.Meters.Where(m => m.IsEnabled).Take(maxMeters).ToList();

        // 既存の MeterViewModel は使い回し、Clone で MeterControl に再適用させる
        while (Meters.Count > configs.Count)
            Meters.RemoveAt(Meters.Count - 1);
        for (int i = 0; i < configs.Count; i++)
        {
            var config = configs[i];
            var name = string.IsNullOrEmpty(config.DisplayName)
                ? _metricsService.GetMetricName(config.MetricType)
                : config.DisplayName;
            var description = _metricsService.GetMetricDescription(config.MetricType);
            var isAvailable = _metricsService.IsMetricAvailable(config.MetricType);

            // Meters are matched by index; a cloned config keeps later edits to settings from
            // reaching a meter before the next Refresh.
            if (i < Meters.Count)
                Meters[i].UpdateFrom(config.Clone(), name, description, isAvailable);
            else
                Meters.Add(new MeterViewModel(config.Clone(), name, description, isAvailable));

            // Needle movement and value display are global settings copied onto each meter.
            Meters[i].NeedleMovement = settings.NeedleMovement;
            Meters[i].ValueDisplayMode = settings.ValueDisplayMode;
        }
        // Only the shown metrics are sampled from now on, so meters dropped by the license limit
        // cost nothing.
        _metricsService.SetActiveMetrics(configs.Select(c => c.MetricType));

        // Meters are drawn at 100 units and scaled, so Size 1.5 gives 150-pixel meters for the
        // layout.
        double meterSize = MeterUnitSize * settings.Size;
        var positions = _layoutEngine.CalculatePositions(settings.LayoutDirection, settings.LayoutColumns,
            settings.LayoutArrangement, Meters.Count, meterSize);
        // The layout engine is expected to return one position per meter, in meter order.
        for (int i = 0; i < Meters.Count; i++)
        {
            Meters[i].Left = positions[i].X;
            Meters[i].Top = positions[i].Y;
        }
        var windowSize = _layoutEngine.CalculateWindowSize(settings.LayoutDirection, settings.LayoutColumns,
            settings.LayoutArrangement, Meters.Count, meterSize);
        WindowWidth = windowSize.Width;
        WindowHeight = windowSize.Height;
        MeterScale = settings.Size;

        WindowLeft = settings.WindowLeft;
        WindowTop = settings.WindowTop;
        TopMost = settings.TopMost;
        Opacity = settings.Opacity;

        _updateTimer.Interval = TimeSpan.FromMilliseconds(settings.UpdateInterval);
        _renderTimer.Interval = TimeSpan.FromMilliseconds(settings.RenderInterval);
    }

    /// <summary>
    /// 各メーターに最新のメトリクス値を渡す（更新タイマー）
    /// </summary>
    private void UpdateValues()
    {
        // The unlicensed flag is read once per tick and shared by all meters.
        bool showUnlicensed = _licenseService.ShouldShowUnlicensedLabel();
        foreach (var meter in Meters)
        {
            var metricType = meter.Configuration.MetricType;
            // Both value reads normally fall within the metrics service's 50 ms sample window, so
            // needle and text show the same sample; the name is passed back unchanged.
            meter.UpdateValue(
                _metricsService.GetMetricValue(metricType),
                meter.MetricName,
                _metricsService.GetRawMetricValue(metricType),
                _metricsService.GetMetricUnit(metricType));
            meter.ShowUnlicensedLabel = showUnlicensed;
        }
    }

    /// <summary>
    /// ドラッグ後のウィンドウ位置を保存
    /// </summary>
    public void SaveWindowPosition()
    {
        // The view model's position goes into the settings, which are then saved without waiting,
        // so a drag does not block the UI.
        _settingsService.Settings.WindowLeft = WindowLeft;
        _settingsService.Settings.WindowTop = WindowTop;
        _ = _settingsService.SaveAsync();
    }

    /// <summary>
    /// 設定画面をライセンス欄で開く（未ライセンス表示のクリックから）
    /// </summary>
    public void OpenLicenseSettings()
    {
        // Opens or reuses the settings window, then switches it to the license tab.
        ShowSettingsWindow().ShowLicenseSection();
    }

    [RelayCommand]
    private void OpenSettings()
    {
        ShowSettingsWindow();
    }

    [RelayCommand]
    private void Exit()
    {
        // Shutdown leads to App.OnExit, which saves settings and disposes the metrics service.
        Application.Current.Shutdown();
    }

    // 設定画面は同時に1つだけ
    private SettingsWindow ShowSettingsWindow()
    {
        if (_settingsWindow is null)
        {
            // SettingsWindow is transient, so each opening gets a new window bound to the shared
            // SettingsViewModel.
            _settingsWindow = App.Current.Services.GetRequiredService<SettingsWindow>();
            // Clearing the field on Closed lets the next call create a fresh window.
            _settingsWindow.Closed += (_, _) => _settingsWindow = null;
            _settingsWindow.Show();
        }
        _settingsWindow.Activate();
        return _settingsWindow;
    }
}
