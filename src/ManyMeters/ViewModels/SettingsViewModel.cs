/*
 * Backs the settings window by keeping one item per metric, built from the meters in the shared
 * ApplicationSettings, and writing every edit back into that object, saving it and calling Refresh
 * on the main view model. Detail editing goes through MeterConfigViewModel instances that are
 * cached per configuration and reused. Checking a metric creates its configuration on first use,
 * and the number of enabled meters is capped by the license. The class also handles window-wide
 * options, the UI language, license registration and start-with-Windows registration, all of which
 * report to one StatusMessage. ResetToDefaults must clear the cache and rebuild the items, because
 * the reset replaces the settings they were built from.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Media;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ManyMeters.Helpers;
using ManyMeters.Models;
using ManyMeters.Services;

namespace ManyMeters.ViewModels;

/// <summary>
/// 設定画面ViewModel
/// </summary>
public partial class SettingsViewModel : ObservableObject
{
    private readonly ISettingsService _settingsService;
    private readonly ILicenseService _licenseService;
    private readonly IStartupService _startupService;
    private readonly IMetricsService _metricsService;
    /// <summary>
    /// Every persisted change ends in a call to Refresh on this view model, so the main window
    /// shows the new settings.
    /// </summary>
    private readonly MainViewModel _mainViewModel;

    // メーター設定ごとのViewModelキャッシュ（MeterConfigurationオブジェクトをキーにする）
    private readonly Dictionary<MeterConfiguration, MeterConfigViewModel> _configViewModels = new();

    /// <summary>
    /// The getter reads the service each time it is used, so after the service resets its settings
    /// every member here sees the current object.
    /// </summary>
    private ApplicationSettings Settings => _settingsService.Settings;

    public SettingsViewModel(ISettingsService settingsService, ILicenseService licenseService,
        IStartupService startupService, IMetricsService metricsService, MainViewModel mainViewModel)
    {
        _settingsService = settingsService;
        _licenseService = licenseService;
        _startupService = startupService;
        _metricsService = metricsService;
        _mainViewModel = mainViewModel;

        // Languages must exist before SelectedLanguage is set. Setting it runs
        // OnSelectedLanguageChanged, which returns early here because the code matches the current
        // language, or because no option matched and the value is null.
        Languages = CreateLanguages();
        SelectedLanguage = Languages.FirstOrDefault(l => l.Code == LocalizationHelper.CurrentLanguage);
        // These assign the backing fields directly, so no change notification is raised and
        // StartWithWindows does not start a registration during construction.
        _licenseKey = licenseService.LicenseKey ?? "";
        _startWithWindows = startupService.IsRegistered;

        // Each item gets this view model, so the items can call back into the checkbox,
        // availability and bulk-apply logic.
        LoadMetricItems();
    }

    // --- 左ペイン（メトリクス一覧と選択） ---

    public ObservableCollection<MetricItemViewModel> MetricItems { get; } = new();

    [ObservableProperty]
    private MetricItemViewModel? _selectedMetricItem;

    /// <summary>
    /// 一覧の複数選択（ウィンドウ側がListBoxのSelectedItemsと同期する）
    /// </summary>
    public List<MetricItemViewModel> SelectedItems { get; } = new();

    /// <summary>
    /// Shared by the meter-limit warning, license registration and startup registration, so the
    /// latest message replaces any earlier one.
    /// </summary>
    [ObservableProperty]
    private string _statusMessage = "";

    /// <summary>
    /// MetricType.None以外の全メトリクスの項目を現在の設定から作り直す
    /// </summary>
    private void LoadMetricItems()
    {
        // Items follow the enum's declaration order, because the list is rebuilt from
        // Enum.GetValues every time.
        MetricItems.Clear();
        foreach (var metricType in Enum.GetValues<MetricType>())
        {
            if (metricType == MetricType.None) continue;

            // When several meters share a metric type, only the first one in Settings.Meters is
            // used.
            var config = FindConfiguration(metricType);
            // A missing configuration and an empty custom name both fall back to the metric's name
            // from the metrics service.
            var displayName = string.IsNullOrEmpty(config?.DisplayName)
                ? _metricsService.GetMetricName(metricType)
                : config.DisplayName;

            // A metric with no configuration yet is shown unchecked.
            MetricItems.Add(new MetricItemViewModel(
                metricType,
                displayName,
                _metricsService.GetMetricDescription(metricType),
                _metricsService.GetNormalizationType(metricType),
                config?.IsEnabled ?? false,
                this));
        }
    }

    private MeterConfiguration? FindConfiguration(MetricType metricType)
    {
        return Settings.Meters.FirstOrDefault(m => m.MetricType == metricType);
    }

    public bool IsMetricAvailable(MetricType metricType) => _metricsService.IsMetricAvailable(metricType);

    /// <summary>
    /// 単位が空でも「%」でもなければ生値に意味がある
    /// </summary>
    public bool HasMeaningfulRawValue(MetricType metricType)
    {
        // Any unit other than an empty string or "%" counts, for example "°C" returns true and "%"
        // returns false.
        var unit = _metricsService.GetMetricUnit(metricType);
        return !string.IsNullOrEmpty(unit) && unit != "%";
    }

    /// <summary>
    /// 生値を0～100に換算する方法の説明
    /// </summary>
    public string GetNormalizationDescription(MetricType metricType)
    {
        bool isJa = LocalizationHelper.IsJapanese;
        // The text is only a description. The default branch covers every metric type not listed
        // above, including MetricType.None.
        return metricType switch
        {
            MetricType.CpuUsage or MetricType.PhysicalMemory or MetricType.VirtualMemory or MetricType.PageFileUsage or
            MetricType.DiskUsage or MetricType.GpuUsage or MetricType.GpuMemory or MetricType.NpuUsage or MetricType.BatteryLevel =>
                isJa ? "使用率（%）をそのまま0～100として表示します。"
                     : "The percentage is shown as it is, from 0 to 100.",
            MetricType.CpuTemperature or MetricType.GpuTemperature =>
                isJa ? "温度（°C）を100°Cに対する割合として0～100に換算します。"
                     : "The temperature (°C) is scaled to 0-100 against 100 °C.",
            MetricType.NetworkUsage or MetricType.NetworkSend or MetricType.NetworkReceive =>
                isJa ? "通信速度をネットワークアダプターのリンク速度に対する割合として0～100に換算します。"
                     : "The transfer rate is scaled to 0-100 against the network adapter's link speed.",
            _ =>
                isJa ? "計測値をこれまでに観測した最大値に対する割合として0～100に換算します。"
                     : "The measured value is scaled to 0-100 against the highest value seen so far."
        };
    }

    /// <summary>
    /// メトリクスに対応するメーター設定のViewModel（設定がなければnull）
    /// </summary>
    public MeterConfigViewModel? GetMeterConfigForMetric(MetricType metricType)
    {
        var config = FindConfiguration(metricType);
        // A configuration exists only after the metric has been checked at least once, so a metric
        // that was never enabled returns null here.
        if (config is null) return null;

        // One view model is kept per configuration instance and reused, so ResetToDesignDefaults
        // and OnMetricItemEnabledChanged can push values into the same instance the detail pane is
        // bound to.
        if (!_configViewModels.TryGetValue(config, out var configViewModel))
        {
            // settingsServiceは渡さない（渡すとコンストラクタで保存済みの色にプリセットが再適用される）
            configViewModel = new MeterConfigViewModel(config, _metricsService, onChanged: _mainViewModel.Refresh);
            _configViewModels[config] = configViewModel;
        }
        return configViewModel;
    }

    /// <summary>
    /// デザイン変更後にカラープリセット・弧色・針種類をデザインの既定値に戻す
    /// </summary>
    public void ResetToDesignDefaults(MeterConfiguration config)
    {
        // プリセット適用の最後にデザイン専用配色が上書きされる
        _settingsService.ApplyColorPreset((int)config.SelectedColorPreset, config);
        config.ArcColor = MeterDesignDefaults.GetDefaultArcColor(config.DesignType);

        // A design with no default needle type falls back to Tapered.
        var needleType = MeterDesignDefaults.GetDefaultNeedleType(config.DesignType) ?? NeedleType.Tapered;
        config.NeedleType = needleType;

        // 項目はNeedleTypeを設定VMから読むので揃える（色は呼び出し側のRefreshColorsで戻る）
        if (_configViewModels.TryGetValue(config, out var configViewModel))
            configViewModel.NeedleType = needleType;
    }

    /// <summary>
    /// 項目のチェック変更：メーターの表示・非表示（上限超過時はチェックを戻す）
    /// </summary>
    public void OnMetricItemEnabledChanged(MetricItemViewModel item)
    {
        var config = FindConfiguration(item.MetricType);

        if (item.IsEnabled)
        {
            // The limit depends on whether a license is registered at the moment the box is
            // checked.
            int limit = _licenseService.IsLicensed
                ? _licenseService.MaxMetersWithLicense
                : _licenseService.MaxMetersWithoutLicense;
            // The count leaves out this metric's own configuration. For example, with a limit of 3
            // and three other meters enabled, 3 >= 3 rejects the check. When the configuration is
            // null, every enabled meter is counted.
            int enabledCount = Settings.Meters.Count(m => m.IsEnabled && m != config);
            if (enabledCount >= limit)
            {
                // The checkbox is reverted without notification, so this method is not entered
                // again for the reverted value.
                item.SetEnabledWithoutNotify(false);
                StatusMessage = LocalizationHelper.GetString("MsgMeterLimit", limit);
                return;
            }

            if (config is null)
            {
                // A new configuration takes its defaults from the MeterConfiguration initializer.
                // It is saved right away, so the later lookups in GetMeterConfigForMetric find it.
                config = new MeterConfiguration { MetricType = item.MetricType };
                Settings.Meters.Add(config);
                SaveAndRefresh();
                // 保存と更新の後で、設定ができたので詳細欄の値を読み直させる
                item.NotifyPropertyChanged(string.Empty);
                return;
            }
        }
        else if (config is null)
        {
            // Unchecking a metric that has no configuration leaves nothing to store.
            return;
        }

        if (_configViewModels.TryGetValue(config, out var configViewModel))
        {
            // キャッシュ済みなら設定VM経由（VM自身が保存とメイン画面更新を行うので二重にしない）
            configViewModel.IsEnabled = item.IsEnabled;
        }
        else
        {
            // No view model is cached for this configuration, so the change is written, saved and
            // shown here directly.
            config.IsEnabled = item.IsEnabled;
            SaveAndRefresh();
        }
    }

    // --- 複数選択時の一括適用（選択中の他の項目へ） ---

    public void ApplyDesignToSelectedItems(MeterDesignType value) => ApplyToOthers(i => i.DesignType = value);
    /// <summary>
    /// Each of these bulk setters sends one value from the primary item to the other selected items
    /// through ApplyToOthers.
    /// </summary>
    public void ApplyColorPresetToSelectedItems(ColorPresetType value) => ApplyToOthers(i => i.SelectedColorPreset = value);
    public void ApplyNeedleTypeToSelectedItems(NeedleType value) => ApplyToOthers(i => i.NeedleType = value);
    public void ApplyNeedleStartAngleToSelectedItems(double value) => ApplyToOthers(i => i.NeedleStartAngle = value);
    public void ApplyNeedleEndAngleToSelectedItems(double value) => ApplyToOthers(i => i.NeedleEndAngle = value);
    public void ApplyNeedleThicknessToSelectedItems(double value) => ApplyToOthers(i => i.NeedleThickness = value);
    public void ApplyRedZoneToSelectedItems(int value) => ApplyToOthers(i => i.RedZone = value);
    public void ApplyLabelVisibleToSelectedItems(bool value) => ApplyToOthers(i => i.LabelVisible = value);
    public void ApplyLabelPositionXToSelectedItems(double value) => ApplyToOthers(i => i.LabelPositionX = value);
    public void ApplyLabelPositionYToSelectedItems(double value) => ApplyToOthers(i => i.LabelPositionY = value);
    public void ApplyLabelSizeToSelectedItems(TextSize value) => ApplyToOthers(i => i.LabelSize = value);
    public void ApplyValueVisibleToSelectedItems(bool value) => ApplyToOthers(i => i.ValueVisible = value);
    public void ApplyValuePositionXToSelectedItems(double value) => ApplyToOthers(i => i.ValuePositionX = value);
    public void ApplyValuePositionYToSelectedItems(double value) => ApplyToOthers(i => i.ValuePositionY = value);
    public void ApplyValueSizeToSelectedItems(TextSize value) => ApplyToOthers(i => i.ValueSize = value);
    public void ApplyShowRawValueToSelectedItems(bool value) => ApplyToOthers(i => i.ShowRawValue = value);
    public void ApplyNeedleColorToSelectedItems(Color value) => ApplyToOthers(i => i.NeedleColor = value);
    public void ApplyArcColorToSelectedItems(Color value) => ApplyToOthers(i => i.ArcColor = value);

    /// <summary>
    /// 主選択以外の選択項目に設定する（項目側はSelectedMetricItemからしか波及しないのでループしない）
    /// </summary>
    private void ApplyToOthers(Action<MetricItemViewModel> set)
    {
        // The primary item is skipped because the user's edit has already changed it. Only the
        // others receive the value.
        foreach (var item in SelectedItems)
        {
            if (item != SelectedMetricItem)
                set(item);
        }
    }

    // --- ウィンドウ全体の表示設定 ---

    public bool TopMost
    {
        get => Settings.TopMost;
        // CallerMemberName gives SetSetting the name of the property being set, here "TopMost",
        // for the change notification.
        set => SetSetting(Settings.TopMost, value, (s, v) => s.TopMost = v);
    }

    public double Opacity
    {
        get => Settings.Opacity;
        set => SetSetting(Settings.Opacity, value, (s, v) => s.Opacity = v);
    }

    public double Size
    {
        get => Settings.Size;
        set => SetSetting(Settings.Size, value, (s, v) => s.Size = v);
    }

    public LayoutDirection LayoutDirection
    {
        get => Settings.LayoutDirection;
        set => SetSetting(Settings.LayoutDirection, value, (s, v) => s.LayoutDirection = v);
    }

    public int LayoutColumns
    {
        get => Settings.LayoutColumns;
        set => SetSetting(Settings.LayoutColumns, value, (s, v) => s.LayoutColumns = v);
    }

    public LayoutArrangement LayoutArrangement
    {
        get => Settings.LayoutArrangement;
        set => SetSetting(Settings.LayoutArrangement, value, (s, v) => s.LayoutArrangement = v);
    }

    public NeedleMovement NeedleMovement
    {
        get => Settings.NeedleMovement;
        set => SetSetting(Settings.NeedleMovement, value, (s, v) => s.NeedleMovement = v);
    }

    public ValueDisplayMode ValueDisplayMode
    {
        get => Settings.ValueDisplayMode;
        set => SetSetting(Settings.ValueDisplayMode, value, (s, v) => s.ValueDisplayMode = v);
    }

    public int UpdateInterval
    {
        get => Settings.UpdateInterval;
        set => SetSetting(Settings.UpdateInterval, value, (s, v) => s.UpdateInterval = v);
    }

    public int RenderInterval
    {
        get => Settings.RenderInterval;
        set => SetSetting(Settings.RenderInterval, value, (s, v) => s.RenderInterval = v);
    }

    /// <summary>
    /// Settingsの値を書き換え、変化があれば保存してメイン画面に反映する
    /// </summary>
    private void SetSetting<T>(T oldValue, T newValue, Action<ApplicationSettings, T> write,
        [CallerMemberName] string? propertyName = null)
    {
        // The CommunityToolkit SetProperty overload compares the two values with the default
        // equality comparer. If they differ, it runs write on Settings and raises PropertyChanged.
        // Setting Opacity from 0.8 to 0.8 returns false, so nothing is saved.
        if (SetProperty(oldValue, newValue, Settings, write, propertyName))
            SaveAndRefresh();
    }

    private void SaveAndRefresh()
    {
        // The save is not awaited, so Refresh runs without waiting for the write to finish.
        _ = _settingsService.SaveAsync();
        _mainViewModel.Refresh();
    }

    [RelayCommand]
    private void ResetToDefaults()
    {
        // The service resets first, because everything that follows rebuilds from the new
        // Settings.
        _settingsService.ResetToDefaults();

        // 新しいSettingsから一覧と設定VMを作り直す
        _configViewModels.Clear();
        // The old selection refers to items that are about to be discarded.
        SelectedItems.Clear();
        SelectedMetricItem = null;
        LoadMetricItems();

        // An empty property name tells the bindings that every property changed, so the
        // window-wide getters read the new Settings again.
        OnPropertyChanged(string.Empty);
        SaveAndRefresh();
    }

    // --- 言語 ---

    public IReadOnlyList<LanguageOption> Languages { get; }

    [ObservableProperty]
    private LanguageOption? _selectedLanguage;

    partial void OnSelectedLanguageChanged(LanguageOption? value)
    {
        // 初期表示（現在の言語）では何もしない
        if (value is null || value.Code == LocalizationHelper.CurrentLanguage) return;

        // The UI language switches before the choice is stored and saved.
        LocalizationHelper.SetLanguage(value.Code);
        Settings.Language = value.Code;
        SaveAndRefresh();
    }

    /// <summary>
    /// Each label is written in its own language, and the list order is the order shown to the
    /// user.
    /// </summary>
    private static List<LanguageOption> CreateLanguages()
    {
        // 各言語の自称表記
        (string Code, string CountryCode, string Label)[] languages =
        {
            ("ja", "JP", "日本語"),
            ("en-us", "US", "English (US)"),
            ("en-gb", "GB", "English (UK)"),
            ("en-au", "AU", "English (Australia)"),
            ("en-ca", "CA", "English (Canada)"),
            ("de", "DE", "Deutsch"),
            ("fr", "FR", "Français"),
            ("es", "ES", "Español"),
            ("pt-br", "BR", "Português (Brasil)"),
            ("pt-pt", "PT", "Português (Portugal)"),
            ("it", "IT", "Italiano"),
            ("ko", "KR", "한국어"),
            ("nl", "NL", "Nederlands"),
            ("pl", "PL", "Polski"),
            ("sv", "SE", "Svenska"),
            ("nb", "NO", "Norsk bokmål"),
            ("da", "DK", "Dansk"),
            ("fi", "FI", "Suomi"),
            ("cs", "CZ", "Čeština"),
            ("tr", "TR", "Türkçe"),
            ("zh-cn", "CN", "中文(简体)"),
            ("zh-tw", "TW", "中文(繁體)"),
            ("zh-hk", "HK", "中文(香港)"),
            ("zh-sg", "SG", "中文(新加坡)"),
        };
        // Builds one LanguageOption from each tuple in the table.
        return languages
            .Select(l => new LanguageOption { Code = l.Code, CountryCode = l.CountryCode, Label = l.Label })
            .ToList();
    }

    // --- ライセンス ---

    [ObservableProperty]
    private string _licenseKey;

    /// <summary>
    /// This value is computed from the service, so it raises no change event of its own and
    /// RegisterLicense raises one by hand.
    /// </summary>
    public bool IsLicensed => _licenseService.IsLicensed;

    [RelayCommand]
    private void RegisterLicense()
    {
        // The service's message is shown whether registration succeeded or failed.
        var (success, message) = _licenseService.RegisterLicense(LicenseKey);
        StatusMessage = message;
        OnPropertyChanged(nameof(IsLicensed));

        // メーター数の上限が変わるのでメイン画面を作り直す
        if (success)
            _mainViewModel.Refresh();
    }

    // --- Windows起動時に開始 ---

    private bool _startWithWindows;

    public bool StartWithWindows
    {
        get => _startWithWindows;
        set
        {
            // SetProperty returns false when the value is unchanged, so setting the same value
            // again starts no registration.
            if (SetProperty(ref _startWithWindows, value))
                _ = ChangeStartupAsync(value);
        }
    }

    private async Task ChangeStartupAsync(bool register)
    {
        // The task that starts this is not awaited, so the checkbox already shows the new value
        // while registration runs.
        var (success, message) = register
            ? await _startupService.RegisterAsync()
            : await _startupService.UnregisterAsync();
        StatusMessage = message;

        if (!success)
        {
            // 失敗時は実際の登録状態にチェックを戻す（再度の登録処理は起こさない）
            _startWithWindows = _startupService.IsRegistered;
            // The backing field was set directly, so raising the notification here refreshes the
            // checkbox without going through the setter and starting another registration.
            OnPropertyChanged(nameof(StartWithWindows));
        }
    }
}
