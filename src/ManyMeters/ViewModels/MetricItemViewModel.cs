/*
 * Represents one metric row in the settings pane and exposes that metric's meter settings for
 * binding. IsEnabled and DisplayName are held here; almost everything else lives on the parent's
 * MeterConfigViewModel for this MetricType. Each getter looks that config up on every access and
 * falls back to a fixed default when there is none. Each setter writes to the config and raises
 * PropertyChanged. When this item is the parent's SelectedMetricItem and more than one item is
 * selected, the setter also asks the parent to copy the value to the rest of the selection.
 * Changes to IsEnabled are reported to the parent unless they are made through
 * SetEnabledWithoutNotify.
 */
using System;
using System.Windows.Media;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ManyMeters.Helpers;
using ManyMeters.Models;

namespace ManyMeters.ViewModels;

/// <summary>
/// 左ペイン表示項目ViewModel
/// </summary>
public partial class MetricItemViewModel : ObservableObject
{
    /// <summary>
    /// Supplies config lookups, availability checks, normalization text and multi-selection
    /// broadcasts; it is set once in the constructor.
    /// </summary>
    private readonly SettingsViewModel _parentViewModel;
    /// <summary>
    /// True only during SetEnabledWithoutNotify, where it stops OnIsEnabledChanged from calling
    /// back into the parent.
    /// </summary>
    private bool _suppressNotification;

    // メトリック情報
    public MetricType MetricType { get; }
    private string _displayName;

    public string DisplayName
    {
        get => _displayName;
        set
        {
            // The name is stored here as well as on the config, so it updates even when no config
            // exists. Unlike the other setters, it is not copied to the other selected items.
            if (_displayName != value)
            {
                _displayName = value;
                OnPropertyChanged();

                var config = GetMeterConfig();
                if (config != null)
                    config.DisplayName = value;
            }
        }
    }

    public string Description { get; }
    public string NormalizationType { get; }

    /// <summary>
    /// メトリクスタイプの説明（ツールチップ用）
    /// </summary>
    public string MetricTypeTooltip
    {
        get
        {
            // The warning is rebuilt on every read from IsAvailable, in the current UI language,
            // and placed above the description.
            var tooltip = Description;
            if (!IsAvailable)
            {
                var warning = LocalizationHelper.IsJapanese
                    ? "⚠ このPCでは値を取得できません\n"
                    : "⚠ This value is not available on this PC\n";
                tooltip = warning + tooltip;
            }
            return tooltip;
        }
    }

    /// <summary>
    /// メトリクスが利用可能かどうか（センサーから取得できるか）
    /// </summary>
    public bool IsAvailable => _parentViewModel.IsMetricAvailable(MetricType);

    /// <summary>
    /// rawValueに意味のある単位があるかどうか
    /// </summary>
    public bool HasMeaningfulRawValue => _parentViewModel.HasMeaningfulRawValue(MetricType);

    /// <summary>
    /// 詳細説明（説明欄表示用）
    /// </summary>
    public string DetailedDescription
    {
        get
        {
            // Both language variants embed the category phrase from GetMetricCategoryDescription,
            // which follows the same language flag.
            if (LocalizationHelper.IsJapanese)
            {
                return $"【説明】{Description} - このメトリクスはシステムの{GetMetricCategoryDescription()}を監視し、リアルタイムで値を取得します。";
            }
            else
            {
                return $"[Description] {Description} - This metric monitors the system's {GetMetricCategoryDescription()} and reads the value in real time.";
            }
        }
    }

    /// <summary>
    /// 正規化方式の詳細説明
    /// </summary>
    public string DetailedNormalization
    {
        get
        {
            if (LocalizationHelper.IsJapanese)
            {
                // The normalization text comes from the parent for this MetricType; only the
                // prefix label is chosen here.
                return $"【正規化】{NormalizationType} - {_parentViewModel.GetNormalizationDescription(MetricType)}";
            }
            else
            {
                return $"[Normalization] {NormalizationType} - {_parentViewModel.GetNormalizationDescription(MetricType)}";
            }
        }
    }

    /// <summary>
    /// メトリクスタイプからカテゴリ説明を取得
    /// </summary>
    private string GetMetricCategoryDescription()
    {
        bool isJa = LocalizationHelper.IsJapanese;
        // Several metric types share one phrase; for example, DiskRead and DiskWrite both give the
        // disk I/O wording. Types not listed fall back to the system resource wording.
        return MetricType switch
        {
            MetricType.CpuUsage => isJa ? "CPU使用率" : "CPU usage",
            MetricType.CpuFrequency => isJa ? "CPU動作周波数" : "CPU clock frequency",
            MetricType.CpuTemperature => isJa ? "CPU温度" : "CPU temperature",
            MetricType.PhysicalMemory or MetricType.VirtualMemory or MetricType.PageFileUsage =>
                isJa ? "メモリ使用状況" : "memory usage",
            MetricType.DiskUsage => isJa ? "ディスク使用量" : "disk usage",
            MetricType.DiskRead or MetricType.DiskWrite => isJa ? "ディスクI/O性能" : "disk I/O performance",
            MetricType.NetworkUsage or MetricType.NetworkSend or MetricType.NetworkReceive =>
                isJa ? "ネットワーク通信量" : "network traffic",
            MetricType.GpuUsage or MetricType.GpuMemory or MetricType.GpuTemperature or MetricType.GpuFanSpeed or MetricType.GpuPower =>
                isJa ? "GPU状態" : "GPU status",
            MetricType.NpuUsage => isJa ? "NPU使用率" : "NPU usage",
            MetricType.BatteryLevel => isJa ? "バッテリー残量" : "battery level",
            MetricType.KeyboardActivity => isJa ? "キーボード操作頻度" : "keyboard activity",
            MetricType.ProcessCount => isJa ? "プロセス数" : "process count",
            _ => isJa ? "システムリソース" : "system resource"
        };
    }

    /// <summary>
    /// The toolkit's generated setter calls OnIsEnabledChanged synchronously, which is why the flag
    /// can be cleared right after the assignment. PropertyChanged for IsEnabled is still raised, so
    /// bindings refresh; only the parent callback is skipped.
    /// </summary>
    public void SetEnabledWithoutNotify(bool value)
    {
        _suppressNotification = true;
        IsEnabled = value;
        _suppressNotification = false;
    }

    /// <summary>
    /// The toolkit generates IsEnabled from this field. It raises PropertyChanged and calls
    /// OnIsEnabledChanged only when the value actually changes.
    /// </summary>
    [ObservableProperty]
    private bool _isEnabled;

    // --- MeterConfigからの委譲プロパティ ---

    public void NotifyPropertyChanged(string propertyName)
    {
        // OnPropertyChanged is protected, so this public wrapper is how code outside the class can
        // raise a change for any named property.
        OnPropertyChanged(propertyName);
    }

    public MeterDesignType DesignType
    {
        // Titanium is only the fallback when no config exists, in which case the setter does
        // nothing.
        get => GetMeterConfig()?.DesignType ?? MeterDesignType.Titanium;
        set
        {
            var config = GetMeterConfig();
            // The new design is stored before ResetToDesignDefaults runs on the config's
            // Configuration, and RefreshColors follows the reset. Every property that may now read
            // differently is then re-raised, including IsArcColorAvailable, which is computed from
            // DesignType.
            if (config != null && config.DesignType != value)
            {
                config.DesignType = value;
                _parentViewModel.ResetToDesignDefaults(config.Configuration);
                config.RefreshColors();
                OnPropertyChanged();
                OnPropertyChanged(nameof(SelectedColorPreset));
                OnPropertyChanged(nameof(NeedleType));
                OnPropertyChanged(nameof(NeedleColor));
                OnPropertyChanged(nameof(ArcColor));
                OnPropertyChanged(nameof(IsArcColorAvailable));

                // 複数選択時は他の全選択アイテムに同じデザインを適用（リセット値付き）
                if (this == _parentViewModel.SelectedMetricItem && _parentViewModel.SelectedItems.Count > 1)
                {
                    // Only the parent's SelectedMetricItem broadcasts, and only when at least two
                    // items are selected. A change made on any other item therefore stays on its
                    // own config and cannot start a second broadcast.
                    _parentViewModel.ApplyDesignToSelectedItems(value);
                }
            }
        }
    }

    public ColorPresetType SelectedColorPreset
    {
        get => GetMeterConfig()?.SelectedColorPreset ?? ColorPresetType.Normal;
        set
        {
            var config = GetMeterConfig();
            if (config != null && config.SelectedColorPreset != value)
            {
                config.SelectedColorPreset = value;
                OnPropertyChanged();
                // NeedleColor is the only dependent property re-raised with the preset; a binding
                // to ArcColor is not refreshed by this change.
                OnPropertyChanged(nameof(NeedleColor));

                // 複数選択時は他の全選択アイテムに同じカラープリセットを適用
                if (this == _parentViewModel.SelectedMetricItem && _parentViewModel.SelectedItems.Count > 1)
                {
                    // With a single item selected, the preset change stays on this config alone.
                    _parentViewModel.ApplyColorPresetToSelectedItems(value);
                }
            }
        }
    }

    public NeedleType NeedleType
    {
        get => GetMeterConfig()?.NeedleType ?? NeedleType.Tapered;
        set
        {
            var config = GetMeterConfig();
            if (config != null && config.NeedleType != value)
            {
                config.NeedleType = value;
                OnPropertyChanged();

                // 複数選択時は他の全選択アイテムに同じ針種類を適用
                if (this == _parentViewModel.SelectedMetricItem && _parentViewModel.SelectedItems.Count > 1)
                {
                    _parentViewModel.ApplyNeedleTypeToSelectedItems(value);
                }
            }
        }
    }

    public double NeedleStartAngle
    {
        get => GetMeterConfig()?.NeedleStartAngle ?? 180.0;
        set
        {
            var config = GetMeterConfig();
            // Doubles are compared with a 0.001 tolerance: a change from 180.0 to 180.0005 is
            // ignored, while 180.0 to 180.01 is stored and broadcast. Every double setter in this
            // class uses the same guard.
            if (config != null && Math.Abs(config.NeedleStartAngle - value) > 0.001)
            {
                config.NeedleStartAngle = value;
                OnPropertyChanged();

                if (this == _parentViewModel.SelectedMetricItem && _parentViewModel.SelectedItems.Count > 1)
                {
                    _parentViewModel.ApplyNeedleStartAngleToSelectedItems(value);
                }
            }
        }
    }

    public double NeedleEndAngle
    {
        get => GetMeterConfig()?.NeedleEndAngle ?? 450.0;
        set
        {
            var config = GetMeterConfig();
            if (config != null && Math.Abs(config.NeedleEndAngle - value) > 0.001)
            {
                config.NeedleEndAngle = value;
                OnPropertyChanged();

                if (this == _parentViewModel.SelectedMetricItem && _parentViewModel.SelectedItems.Count > 1)
                {
                    _parentViewModel.ApplyNeedleEndAngleToSelectedItems(value);
                }
            }
        }
    }

    public double NeedleThickness
    {
        get => GetMeterConfig()?.NeedleThickness ?? 2.0;
        set
        {
            var config = GetMeterConfig();
            if (config != null && Math.Abs(config.NeedleThickness - value) > 0.001)
            {
                config.NeedleThickness = value;
                OnPropertyChanged();

                if (this == _parentViewModel.SelectedMetricItem && _parentViewModel.SelectedItems.Count > 1)
                {
                    _parentViewModel.ApplyNeedleThicknessToSelectedItems(value);
                }
            }
        }
    }

    public int RedZone
    {
        // The fallback of 80 applies only when no config exists; integer values are compared
        // exactly, with no tolerance.
        get => GetMeterConfig()?.RedZone ?? 80;
        set
        {
            var config = GetMeterConfig();
            if (config != null && config.RedZone != value)
            {
                config.RedZone = value;
                OnPropertyChanged();

                if (this == _parentViewModel.SelectedMetricItem && _parentViewModel.SelectedItems.Count > 1)
                {
                    _parentViewModel.ApplyRedZoneToSelectedItems(value);
                }
            }
        }
    }

    public bool LabelVisible
    {
        get => GetMeterConfig()?.LabelVisible ?? true;
        set
        {
            var config = GetMeterConfig();
            if (config != null && config.LabelVisible != value)
            {
                config.LabelVisible = value;
                OnPropertyChanged();

                // 複数選択時は他の全選択アイテムにラベル表示設定を適用
                if (this == _parentViewModel.SelectedMetricItem && _parentViewModel.SelectedItems.Count > 1)
                {
                    _parentViewModel.ApplyLabelVisibleToSelectedItems(value);
                }
            }
        }
    }

    public double LabelPositionX
    {
        // The position fallbacks apply only without a config. X and Y are separate properties, so
        // setting both on a multi-selection triggers two broadcasts, one per axis.
        get => GetMeterConfig()?.LabelPositionX ?? 60;
        set
        {
            var config = GetMeterConfig();
            if (config != null && Math.Abs(config.LabelPositionX - value) > 0.001)
            {
                config.LabelPositionX = value;
                OnPropertyChanged();

                // 複数選択時は他の全選択アイテムに位置を適用
                if (this == _parentViewModel.SelectedMetricItem && _parentViewModel.SelectedItems.Count > 1)
                {
                    _parentViewModel.ApplyLabelPositionXToSelectedItems(value);
                }
            }
        }
    }

    public double LabelPositionY
    {
        get => GetMeterConfig()?.LabelPositionY ?? 55;
        set
        {
            var config = GetMeterConfig();
            if (config != null && Math.Abs(config.LabelPositionY - value) > 0.001)
            {
                config.LabelPositionY = value;
                OnPropertyChanged();

                // 複数選択時は他の全選択アイテムに位置を適用
                if (this == _parentViewModel.SelectedMetricItem && _parentViewModel.SelectedItems.Count > 1)
                {
                    _parentViewModel.ApplyLabelPositionYToSelectedItems(value);
                }
            }
        }
    }

    public TextSize LabelSize
    {
        // LabelSize and ValueSize are independent; changing one raises no notification for the
        // other.
        get => GetMeterConfig()?.LabelSize ?? TextSize.Small;
        set
        {
            var config = GetMeterConfig();
            if (config != null && config.LabelSize != value)
            {
                config.LabelSize = value;
                OnPropertyChanged();

                // 複数選択時は他の全選択アイテムに文字サイズ設定を適用
                if (this == _parentViewModel.SelectedMetricItem && _parentViewModel.SelectedItems.Count > 1)
                {
                    _parentViewModel.ApplyLabelSizeToSelectedItems(value);
                }
            }
        }
    }

    public bool ValueVisible
    {
        get => GetMeterConfig()?.ValueVisible ?? true;
        set
        {
            var config = GetMeterConfig();
            if (config != null && config.ValueVisible != value)
            {
                config.ValueVisible = value;
                OnPropertyChanged();

                // 複数選択時は他の全選択アイテムに値表示設定を適用
                if (this == _parentViewModel.SelectedMetricItem && _parentViewModel.SelectedItems.Count > 1)
                {
                    _parentViewModel.ApplyValueVisibleToSelectedItems(value);
                }
            }
        }
    }

    public double ValuePositionX
    {
        get => GetMeterConfig()?.ValuePositionX ?? 62;
        set
        {
            var config = GetMeterConfig();
            if (config != null && Math.Abs(config.ValuePositionX - value) > 0.001)
            {
                config.ValuePositionX = value;
                OnPropertyChanged();

                // 複数選択時は他の全選択アイテムに位置を適用
                if (this == _parentViewModel.SelectedMetricItem && _parentViewModel.SelectedItems.Count > 1)
                {
                    _parentViewModel.ApplyValuePositionXToSelectedItems(value);
                }
            }
        }
    }

    public double ValuePositionY
    {
        get => GetMeterConfig()?.ValuePositionY ?? 65;
        set
        {
            var config = GetMeterConfig();
            if (config != null && Math.Abs(config.ValuePositionY - value) > 0.001)
            {
                config.ValuePositionY = value;
                OnPropertyChanged();

                // 複数選択時は他の全選択アイテムに位置を適用
                if (this == _parentViewModel.SelectedMetricItem && _parentViewModel.SelectedItems.Count > 1)
                {
                    _parentViewModel.ApplyValuePositionYToSelectedItems(value);
                }
            }
        }
    }

    public TextSize ValueSize
    {
        get => GetMeterConfig()?.ValueSize ?? TextSize.Small;
        set
        {
            var config = GetMeterConfig();
            if (config != null && config.ValueSize != value)
            {
                config.ValueSize = value;
                OnPropertyChanged();

                // 複数選択時は他の全選択アイテムに文字サイズ設定を適用
                if (this == _parentViewModel.SelectedMetricItem && _parentViewModel.SelectedItems.Count > 1)
                {
                    _parentViewModel.ApplyValueSizeToSelectedItems(value);
                }
            }
        }
    }

    public bool ShowRawValue
    {
        get => GetMeterConfig()?.ShowRawValue ?? false;
        set
        {
            // The choice is stored as given and broadcast like the other settings;
            // HasMeaningfulRawValue is exposed separately for the view.
            var config = GetMeterConfig();
            if (config != null && config.ShowRawValue != value)
            {
                config.ShowRawValue = value;
                OnPropertyChanged();

                // 複数選択時は他の全選択アイテムに生値表示設定を適用
                if (this == _parentViewModel.SelectedMetricItem && _parentViewModel.SelectedItems.Count > 1)
                {
                    _parentViewModel.ApplyShowRawValueToSelectedItems(value);
                }
            }
        }
    }

    public Color NeedleColor
    {
        get => GetMeterConfig()?.NeedleColor ?? Colors.Red;
        set
        {
            var config = GetMeterConfig();
            // Color is a struct, so != compares channel values, and choosing the same color again
            // raises nothing.
            if (config != null && config.NeedleColor != value)
            {
                config.NeedleColor = value;
                OnPropertyChanged();

                // 複数選択時は他の全選択アイテムに同じ針色を適用
                if (this == _parentViewModel.SelectedMetricItem && _parentViewModel.SelectedItems.Count > 1)
                {
                    _parentViewModel.ApplyNeedleColorToSelectedItems(value);
                }
            }
        }
    }

    /// <summary>
    /// The toolkit generates ChangeNeedleColorCommand from this method for binding.
    /// </summary>
    [RelayCommand]
    private void ChangeNeedleColor()
    {
        // Only a true result assigns the color. The assignment goes through the NeedleColor
        // setter, so the new color is saved to the config and broadcast to the other selected
        // items.
        if (ManyMeters.Helpers.ColorPickerHelper.ShowColorDialog(NeedleColor, out var newColor))
        {
            NeedleColor = newColor;
        }
    }

    public Color ArcColor
    {
        get => GetMeterConfig()?.ArcColor ?? Colors.LimeGreen;
        set
        {
            var config = GetMeterConfig();
            if (config != null && config.ArcColor != value)
            {
                config.ArcColor = value;
                OnPropertyChanged();

                // 複数選択時は他の全選択アイテムに同じ弧色を適用
                if (this == _parentViewModel.SelectedMetricItem && _parentViewModel.SelectedItems.Count > 1)
                {
                    _parentViewModel.ApplyArcColorToSelectedItems(value);
                }
            }
        }
    }

    /// <summary>
    /// This is computed from DesignType on every read and has no field of its own, so the
    /// DesignType setter raises it.
    /// </summary>
    public bool IsArcColorAvailable => MeterDesignDefaults.HasArcColor(DesignType);

    [RelayCommand]
    private void ChangeArcColor()
    {
        // As with the needle color, the picked color goes through the ArcColor setter and so
        // reaches the config and the rest of the selection.
        if (ManyMeters.Helpers.ColorPickerHelper.ShowColorDialog(ArcColor, out var newColor))
        {
            ArcColor = newColor;
        }
    }

    /// <summary>
    /// The config is not cached; the parent is asked on every call. A null result makes getters
    /// return their fallbacks and setters do nothing.
    /// </summary>
    private MeterConfigViewModel? GetMeterConfig()
    {
        return _parentViewModel.GetMeterConfigForMetric(MetricType);
    }

    public MetricItemViewModel(MetricType metricType, string displayName, string description, string normalizationType, bool isEnabled, SettingsViewModel parent)
    {
        MetricType = metricType;
        _displayName = displayName;
        Description = description;
        NormalizationType = normalizationType;
        // The backing field is set directly so construction does not run OnIsEnabledChanged and
        // notify the parent.
        _isEnabled = isEnabled;
        _parentViewModel = parent;
    }

    partial void OnIsEnabledChanged(bool value)
    {
        // Every real change of IsEnabled reaches the parent except those made through
        // SetEnabledWithoutNotify.
        if (!_suppressNotification)
            _parentViewModel.OnMetricItemEnabledChanged(this);
    }
}
