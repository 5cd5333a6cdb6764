/*
 * Holds one meter's settings: its metric, design and color preset, needle geometry, label and
 * value text placement, and drawing colors. Clone copies every property it lists into a new
 * instance, including those declared in the other part of this partial class.
 */
using System.Windows.Media;

namespace ManyMeters.Models;

public partial class MeterConfiguration
{
    // メーター識別
    public bool IsEnabled { get; set; } = true;
    public MetricType MetricType { get; set; }
    public string? DisplayName { get; set; }

    // デザイン設定
    public MeterDesignType DesignType { get; set; } = MeterDesignType.Titanium;
    public ColorPresetType SelectedColorPreset { get; set; } = ColorPresetType.Normal;

    // 針設定
    public NeedleType NeedleType { get; set; } = NeedleType.Tapered;
    /// <summary>
    /// The default needle sweep runs from 180 to 450 degrees, a 270-degree arc. An end above 360
    /// keeps the end greater than the start.
    /// </summary>
    public double NeedleStartAngle { get; set; } = 180;
    public double NeedleEndAngle { get; set; } = 450;
    public double NeedleThickness { get; set; } = 2;
    public bool NeedleShadow { get; set; } = false;
    public int RedZone { get; set; } = 80;

    // ラベルとモード表示設定
    public bool LabelVisible { get; set; } = true;
    public double LabelPositionX { get; set; } = 60;
    public double LabelPositionY { get; set; } = 55;
    public TextSize LabelSize { get; set; } = TextSize.Medium;
    // ValueVisibleとValueSizeは汎用NumberModeのみで有効
    public bool ValueVisible { get; set; } = true;
    public double ValuePositionX { get; set; } = 62;
    public double ValuePositionY { get; set; } = 65;
    public TextSize ValueSize { get; set; } = TextSize.Medium;
    public bool ShowRawValue { get; set; } = false;  // Voltage/Fan用: 生値表示フラグ

    // カラー設定
    public Color NeedleColor { get; set; } = Color.FromRgb(255, 0, 0);
    public Color ShaftColor { get; set; } = Color.FromRgb(112, 112, 112);
    public Color BackgroundInside { get; set; } = Color.FromRgb(102, 102, 102);
    public Color BackgroundOutside { get; set; } = Color.FromRgb(34, 34, 34);
    public Color ModeColor { get; set; } = Color.FromRgb(176, 176, 176);
    public Color ScaleWhite { get; set; } = Color.FromRgb(160, 160, 160);
    public Color ScaleRed { get; set; } = Color.FromRgb(240, 16, 16);
    public Color ScaleValue { get; set; } = Color.FromRgb(240, 240, 240);

    // Black & Gold
    public Color BorderColor { get; set; } = Color.FromRgb(85, 85, 85);

    // Neon Drive Cybernetic
    public Color ArcColor { get; set; } = Color.FromRgb(0, 255, 166);

    /// <summary>
    /// Assigns each listed property to a new object, so later reassignments on the copy leave the
    /// original unchanged. A property added to either part of the partial class must also be listed
    /// here, or clones fall back to its default.
    /// </summary>
    public MeterConfiguration Clone()
    {
        return new MeterConfiguration
        {
            IsEnabled = IsEnabled,
            MetricType = MetricType,
            DisplayName = DisplayName,
            DesignType = DesignType,
            SelectedColorPreset = SelectedColorPreset,
            NeedleType = NeedleType,
            NeedleStartAngle = NeedleStartAngle,
            NeedleEndAngle = NeedleEndAngle,
            NeedleThickness = NeedleThickness,
            NeedleShadow = NeedleShadow,
            RedZone = RedZone,
            LabelVisible = LabelVisible,
            LabelPositionX = LabelPositionX,
            LabelPositionY = LabelPositionY,
            LabelSize = LabelSize,
            ValueVisible = ValueVisible,
            ValuePositionX = ValuePositionX,
            ValuePositionY = ValuePositionY,
            ValueSize = ValueSize,
            ShowRawValue = ShowRawValue,
            NeedleColor = NeedleColor,
            ShaftColor = ShaftColor,
            BackgroundInside = BackgroundInside,
            BackgroundOutside = BackgroundOutside,
            ModeColor = ModeColor,
            ScaleWhite = ScaleWhite,
            ScaleRed = ScaleRed,
            ScaleValue = ScaleValue,
            BorderColor = BorderColor,
            ArcColor = ArcColor,
            Name = Name,
            FilterSensor = FilterSensor,
            SensorType = SensorType,
            SensorCategory = SensorCategory,
            DisplayText = DisplayText,
            CustomDesignType = CustomDesignType
        };
    }
}
