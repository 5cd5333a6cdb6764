/*
 * Exposes one MeterConfiguration as bindable properties and keeps that model in step with edits.
 * The constructor copies each setting into a property, loads the colors through RefreshColors, and
 * only then clears _isInitializing. Each generated OnXChanged hook writes the new value straight
 * back to Configuration. After setup, every PropertyChanged restarts a 200 ms timer that saves
 * through the settings service and also runs the optional callback. Changing the design type or
 * the color preset reapplies preset colors to Configuration and reloads the color properties from
 * it.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using ManyMeters.Models;
using ManyMeters.Services;

namespace ManyMeters.ViewModels;

public partial class MeterConfigViewModel : ObservableObject
{
    private readonly IMetricsService _metricsService;
    private readonly ISettingsService _settingsService;
    /// <summary>
    /// Optional callback run after every property change once setup has finished; it may be null.
    /// </summary>
    private readonly Action _onChanged;
    /// <summary>
    /// Created on the first save request and reused after that, so one timer serves all later
    /// edits.
    /// </summary>
    private DispatcherTimer? _saveDebounceTimer;

    /// <summary>
    /// True only while the constructor runs. It stops the PropertyChanged handler from saving or
    /// calling back, and stops a preset change from overwriting the loaded colors.
    /// </summary>
    private bool _isInitializing = true;

    /// <summary>
    /// The model instance is edited in place by the change hooks, not replaced.
    /// </summary>
    public MeterConfiguration Configuration { get; }

    [ObservableProperty]
    private bool _isEnabled;

    [ObservableProperty]
    private MetricType _metricType;

    [ObservableProperty]
    private string _displayName;

    /// <summary>
    /// Placeholder that holds only until the constructor calls UpdateMetricName.
    /// </summary>
    private string _metricName = "CPU";

    /// <summary>
    /// Read-only to bindings; it changes only when MetricType changes and the metrics service is
    /// asked again.
    /// </summary>
    public string MetricName
    {
        get => _metricName;
        private set => SetProperty(ref _metricName, value);
    }

    private string _metricDescription = "";

    public string MetricDescription
    {
        get => _metricDescription;
        private set => SetProperty(ref _metricDescription, value);
    }

    [ObservableProperty]
    private ManyMeters.Models.MeterDesignType _designType;

    [ObservableProperty]
    private NeedleType _needleType;

    [ObservableProperty]
    private double _needleStartAngle;

    [ObservableProperty]
    private double _needleEndAngle;

    [ObservableProperty]
    private double _needleThickness;

    [ObservableProperty]
    private int _redZone;

    [ObservableProperty]
    private bool _labelVisible;

    [ObservableProperty]
    private double _labelPositionX;

    [ObservableProperty]
    private double _labelPositionY;

    [ObservableProperty]
    private TextSize _labelSize;

    [ObservableProperty]
    private bool _valueVisible;

    [ObservableProperty]
    private double _valuePositionX;

    [ObservableProperty]
    private double _valuePositionY;

    [ObservableProperty]
    private TextSize _valueSize;

    [ObservableProperty]
    private bool _showRawValue;

    [ObservableProperty]
    private ColorPresetType _selectedColorPreset = ColorPresetType.Normal;

    [ObservableProperty]
    private Color _needleColor;

    [ObservableProperty]
    private Color _shaftColor;

    [ObservableProperty]
    private Color _backgroundInside;

    [ObservableProperty]
    private Color _backgroundOutside;

    [ObservableProperty]
    private Color _modeColor;

    [ObservableProperty]
    private Color _scaleWhite;

    [ObservableProperty]
    private Color _scaleRed;

    [ObservableProperty]
    private Color _scaleValue;

    [ObservableProperty]
    private Color _borderColor;

    [ObservableProperty]
    private Color _arcColor;

    public MeterConfigViewModel(MeterConfiguration configuration, IMetricsService metricsService,
        Action? onChanged = null, ISettingsService? settingsService = null)
    {
        Configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
        _metricsService = metricsService ?? throw new ArgumentNullException(nameof(metricsService));
        _onChanged = onChanged;
        // May end up null. OnDesignTypeChanged uses a null-conditional call, so in that case a
        // design change applies no preset.
        _settingsService = settingsService!;

        // Initialize from configuration
        IsEnabled = configuration.IsEnabled;
        MetricType = configuration.MetricType;
        DisplayName = configuration.DisplayName;
        // OnDesignTypeChanged is not guarded by _isInitializing. If the loaded design differs from
        // the enum default and a settings service was passed, the preset is applied to
        // Configuration's colors here, before RefreshColors reads them.
        DesignType = configuration.DesignType;
        NeedleType = configuration.NeedleType;
        NeedleStartAngle = configuration.NeedleStartAngle;
        NeedleEndAngle = configuration.NeedleEndAngle;
        NeedleThickness = configuration.NeedleThickness;
        RedZone = configuration.RedZone;
        LabelVisible = configuration.LabelVisible;
        LabelPositionX = configuration.LabelPositionX;
        LabelPositionY = configuration.LabelPositionY;
        LabelSize = configuration.LabelSize;
        ValueVisible = configuration.ValueVisible;
        ValuePositionX = configuration.ValuePositionX;
        ValuePositionY = configuration.ValuePositionY;
        ValueSize = configuration.ValueSize;
        ShowRawValue = configuration.ShowRawValue;
        // If the loaded preset differs from Normal, OnSelectedColorPresetChanged runs but returns
        // early, so the stored colors are kept.
        SelectedColorPreset = configuration.SelectedColorPreset;

        // Update MetricName
        UpdateMetricName();

        // Colors
        RefreshColors();

        // Must follow every initial assignment; setting it earlier would schedule a save and
        // invoke the callback for each loaded value.
        _isInitializing = false;

        // Subscribe to property changes to save configuration (with debounce)
        PropertyChanged += (_, _) =>
        {
            // Any property counts, including MetricName, MetricDescription and each color, so one
            // preset change can cause many calls to the callback but only one save.
            if (_isInitializing) return;
            SaveChanges();
            _onChanged?.Invoke();
        };
    }

    /// <summary>
    /// Debounces saving. With three edits 50 ms apart, each one restarts the timer, so a single
    /// save fires 200 ms after the last edit.
    /// </summary>
    private void SaveChanges()
    {
        if (_saveDebounceTimer == null)
        {
            _saveDebounceTimer = new DispatcherTimer
            {
                Interval = TimeSpan.FromMilliseconds(200)
            };
            // Resolves the settings service from the application's container rather than using
            // _settingsService, so saving still happens when the constructor got null.
            _saveDebounceTimer.Tick += async (_, _) =>
            {
                // Stopping first makes the timer fire once per burst of edits instead of repeating
                // every 200 ms.
                _saveDebounceTimer?.Stop();
                var settingsService = App.Current.Services.GetService(typeof(ISettingsService)) as ISettingsService;
                if (settingsService != null)
                    await settingsService.SaveAsync();
            };
        }

        // Reset timer - this debounces rapid changes
        _saveDebounceTimer.Stop();
        _saveDebounceTimer.Start();
    }

    /// <summary>
    /// If the metrics service throws, the enum's name is used as the name and the description is
    /// left empty.
    /// </summary>
    private void UpdateMetricName()
    {
        try
        {
            MetricName = _metricsService.GetMetricName(MetricType);
            MetricDescription = _metricsService.GetMetricDescription(MetricType);
        }
        catch
        {
            MetricName = MetricType.ToString();
            MetricDescription = "";
        }
    }

    /// <summary>
    /// Copies Configuration's colors into the properties. Each assignment that changes a value runs
    /// its hook, which writes the same value back, and after setup it also restarts the save timer.
    /// </summary>
    public void RefreshColors()
    {
        NeedleColor = Configuration.NeedleColor;
        ShaftColor = Configuration.ShaftColor;
        BackgroundInside = Configuration.BackgroundInside;
        BackgroundOutside = Configuration.BackgroundOutside;
        ModeColor = Configuration.ModeColor;
        ScaleWhite = Configuration.ScaleWhite;
        ScaleRed = Configuration.ScaleRed;
        ScaleValue = Configuration.ScaleValue;
        BorderColor = Configuration.BorderColor;
        ArcColor = Configuration.ArcColor;
    }

    // Update Configuration when properties change
    partial void OnIsEnabledChanged(bool value) => Configuration.IsEnabled = value;
    partial void OnMetricTypeChanged(MetricType value)
    {
        Configuration.MetricType = value;
        UpdateMetricName();
    }
    partial void OnDisplayNameChanged(string value) => Configuration.DisplayName = value;
    /// <summary>
    /// A new design re-applies the current preset's colors through the injected service.
    /// </summary>
    partial void OnDesignTypeChanged(MeterDesignType value)
    {
        Configuration.DesignType = value;
        // The needle color is saved and restored, so a custom needle color survives a design
        // change while the other preset colors are replaced.
        var savedNeedleColor = Configuration.NeedleColor;
        _settingsService?.ApplyColorPreset((int)Configuration.SelectedColorPreset, Configuration);
        Configuration.NeedleColor = savedNeedleColor;
        RefreshColors();
    }
    partial void OnNeedleTypeChanged(NeedleType value) => Configuration.NeedleType = value;
    partial void OnNeedleStartAngleChanged(double value) => Configuration.NeedleStartAngle = value;
    partial void OnNeedleEndAngleChanged(double value) => Configuration.NeedleEndAngle = value;
    partial void OnNeedleThicknessChanged(double value) => Configuration.NeedleThickness = value;
    partial void OnRedZoneChanged(int value) => Configuration.RedZone = value;
    partial void OnLabelVisibleChanged(bool value) => Configuration.LabelVisible = value;
    partial void OnLabelPositionXChanged(double value) => Configuration.LabelPositionX = value;
    partial void OnLabelPositionYChanged(double value) => Configuration.LabelPositionY = value;
    partial void OnLabelSizeChanged(TextSize value) => Configuration.LabelSize = value;
    partial void OnValueVisibleChanged(bool value) => Configuration.ValueVisible = value;
    partial void OnValuePositionXChanged(double value) => Configuration.ValuePositionX = value;
    partial void OnValuePositionYChanged(double value) => Configuration.ValuePositionY = value;
    partial void OnValueSizeChanged(TextSize value) => Configuration.ValueSize = value;
    partial void OnShowRawValueChanged(bool value) => Configuration.ShowRawValue = value;

    /// <summary>
    /// Unlike OnDesignTypeChanged, this hook resolves the service from the application's container,
    /// so presets apply even without an injected service.
    /// </summary>
    partial void OnSelectedColorPresetChanged(ColorPresetType value)
    {
        Configuration.SelectedColorPreset = value;
        // The preset is stored on Configuration before this check, so only the color overwrite is
        // skipped during setup.
        if (_isInitializing) return;
        var settingsService = App.Current.Services.GetService(typeof(ISettingsService)) as ISettingsService;
        if (settingsService != null)
        {
            settingsService.ApplyColorPreset((int)value, Configuration);
            // Runs only when a service was found; otherwise the preset value changes but the color
            // properties keep their old values.
            RefreshColors();
        }
    }

    // Color property changed handlers
    partial void OnNeedleColorChanged(Color value) => Configuration.NeedleColor = value;
    partial void OnShaftColorChanged(Color value) => Configuration.ShaftColor = value;
    partial void OnBackgroundInsideChanged(Color value) => Configuration.BackgroundInside = value;
    partial void OnBackgroundOutsideChanged(Color value) => Configuration.BackgroundOutside = value;
    partial void OnModeColorChanged(Color value) => Configuration.ModeColor = value;
    partial void OnScaleWhiteChanged(Color value) => Configuration.ScaleWhite = value;
    partial void OnScaleRedChanged(Color value) => Configuration.ScaleRed = value;
    partial void OnScaleValueChanged(Color value) => Configuration.ScaleValue = value;
    partial void OnBorderColorChanged(Color value) => Configuration.BorderColor = value;
    /// <summary>
    /// As with the other color hooks, this write-back makes the next save include the edited color.
    /// </summary>
    partial void OnArcColorChanged(Color value) => Configuration.ArcColor = value;
}
