/*
 * Supplies per-design defaults used when a meter's design changes: whether the design shows an arc
 * color, its default arc color, a fixed set of other colors, and a default needle type. Each
 * lookup is a switch over MeterDesignType, so an unlisted design gets false, the fallback arc
 * color, or null. The arc-color fallback equals MeterConfiguration's ArcColor default.
 * DesignColorScheme carries nine colors and copies them onto a configuration with ApplyTo.
 */
using System.Windows.Media;

namespace ManyMeters.Models;

/// <summary>
/// デザイン固有設定の可否および初期化値
/// </summary>
public static class MeterDesignDefaults
{
    /// <summary>
    /// ArcColorを持つ（可視表示を許可する）デザインかどうか
    /// </summary>
    public static bool HasArcColor(MeterDesignType type) => type switch
    {
        MeterDesignType.Aurora => true,
        MeterDesignType.Bioluminescent => true,
        MeterDesignType.SolarFlare => true,
        MeterDesignType.Quantum => true,
        MeterDesignType.Origami => true,
        MeterDesignType.Holographic => true,
        MeterDesignType.Neural => true,
        MeterDesignType.Tron => true,
        MeterDesignType.Hyperspeed => true,
        MeterDesignType.Mercury => true,
        _ => false
    };

    /// <summary>
    /// デザイン変更時やカスタム不可時に適用するデフォルトのArcColor
    /// </summary>
    public static Color GetDefaultArcColor(MeterDesignType type) => type switch
    {
        MeterDesignType.Aurora => Color.FromRgb(0, 255, 166),
        MeterDesignType.Bioluminescent => Color.FromRgb(29, 233, 182),
        MeterDesignType.SolarFlare => Color.FromRgb(255, 209, 102),
        MeterDesignType.Quantum => Color.FromRgb(30, 240, 210),
        MeterDesignType.Origami => Color.FromRgb(31, 58, 95),
        MeterDesignType.Holographic => Color.FromRgb(174, 249, 255),
        MeterDesignType.Neural => Color.FromRgb(255, 44, 180),
        MeterDesignType.Tron => Color.FromRgb(0, 255, 240),
        MeterDesignType.Hyperspeed => Color.FromRgb(255, 0, 255),
        MeterDesignType.Mercury => Color.FromRgb(94, 209, 255),
        _ => Color.FromRgb(0, 255, 166) // Default fallback
    };

    /// <summary>
    /// デザイン専用色（ArcColorを除く固定色）のセット
    /// </summary>
    public static DesignColorScheme? GetDefaultColorScheme(MeterDesignType type)
    {
        // Only Origami, VU and Pressure have a fixed scheme. Every other design returns null, so
        // callers must check before calling ApplyTo. A new scheme object is built on each call.
        // ArcColor is not part of the scheme: for Origami it comes from GetDefaultArcColor and
        // equals the scheme's NeedleColor.
        return type switch
        {
            MeterDesignType.Origami => new DesignColorScheme
            {
                BackgroundInside = Color.FromRgb(242, 235, 215),
                BackgroundOutside = Color.FromRgb(216, 207, 180),
                NeedleColor = Color.FromRgb(31, 58, 95),
                ShaftColor = Color.FromRgb(201, 168, 107),
                BorderColor = Color.FromRgb(31, 58, 95),
                ModeColor = Color.FromRgb(31, 58, 95),
                ScaleWhite = Color.FromRgb(31, 58, 95),
                ScaleRed = Color.FromRgb(168, 52, 31),
                ScaleValue = Color.FromRgb(31, 58, 95),
            },
            MeterDesignType.VU => new DesignColorScheme
            {
                BackgroundInside = Color.FromRgb(251, 243, 215),
                BackgroundOutside = Color.FromRgb(200, 184, 132),
                NeedleColor = Color.FromRgb(179, 38, 30),
                ShaftColor = Color.FromRgb(58, 42, 16),
                BorderColor = Color.FromRgb(44, 31, 16),
                ModeColor = Color.FromRgb(58, 42, 16),
                ScaleWhite = Color.FromRgb(26, 18, 8),
                ScaleRed = Color.FromRgb(179, 38, 30),
                ScaleValue = Color.FromRgb(26, 18, 8),
            },
            MeterDesignType.Pressure => new DesignColorScheme
            {
                BackgroundInside = Color.FromRgb(253, 248, 230),
                BackgroundOutside = Color.FromRgb(216, 200, 149),
                NeedleColor = Color.FromRgb(158, 28, 36),
                ShaftColor = Color.FromRgb(26, 20, 8),
                BorderColor = Color.FromRgb(160, 126, 44),
                ModeColor = Color.FromRgb(58, 42, 8),
                ScaleWhite = Color.FromRgb(26, 20, 8),
                ScaleRed = Color.FromRgb(192, 33, 42),
                ScaleValue = Color.FromRgb(26, 20, 8),
            },
            _ => null
        };
    }

    /// <summary>
    /// デザイン切り替え時にNeedleTypeを連動してデフォルトリセットするルール
    /// </summary>
    public static NeedleType? GetDefaultNeedleType(MeterDesignType type)
    {
        // Dagger goes to Origami, SolarFlare, Tachometer, Pressure and Mercury, Broadhead only to
        // Aviation, and Thin to the rest listed. Unlisted designs, including the Titanium default,
        // return null, so no needle type is prescribed. This list differs from HasArcColor: VU and
        // Aviation set a needle type but have no arc color.
        return type switch
        {
            MeterDesignType.Quantum => NeedleType.Thin,
            MeterDesignType.Origami => NeedleType.Dagger,
            MeterDesignType.Aurora => NeedleType.Thin,
            MeterDesignType.Bioluminescent => NeedleType.Thin,
            MeterDesignType.SolarFlare => NeedleType.Dagger,
            MeterDesignType.Rainbow => NeedleType.Thin,
            MeterDesignType.VU => NeedleType.Thin,
            MeterDesignType.Aviation => NeedleType.Broadhead,
            MeterDesignType.Tachometer => NeedleType.Dagger,
            MeterDesignType.Pressure => NeedleType.Dagger,
            MeterDesignType.Holographic => NeedleType.Thin,
            MeterDesignType.Neural => NeedleType.Thin,
            MeterDesignType.Tron => NeedleType.Thin,
            MeterDesignType.Hyperspeed => NeedleType.Thin,
            MeterDesignType.Mercury => NeedleType.Dagger,
            _ => null
        };
    }
}

/// <summary>
/// カスタムカラー管理クラス（マジックナンバー抽出用）
/// </summary>
public class DesignColorScheme
{
    /// <summary>
    /// Init-only, so a scheme's colors are fixed once its object initializer finishes.
    /// </summary>
    public Color BackgroundInside { get; init; }
    public Color BackgroundOutside { get; init; }
    public Color NeedleColor { get; init; }
    public Color ShaftColor { get; init; }
    public Color BorderColor { get; init; }
    public Color ModeColor { get; init; }
    public Color ScaleWhite { get; init; }
    public Color ScaleRed { get; init; }
    public Color ScaleValue { get; init; }

    /// <summary>
    /// Overwrites the nine matching colors on config and leaves ArcColor and every non-color
    /// setting as they were. config must not be null.
    /// </summary>
    public void ApplyTo(MeterConfiguration config)
    {
        config.BackgroundInside = BackgroundInside;
        config.BackgroundOutside = BackgroundOutside;
        config.NeedleColor = NeedleColor;
        config.ShaftColor = ShaftColor;
        config.BorderColor = BorderColor;
        config.ModeColor = ModeColor;
        config.ScaleWhite = ScaleWhite;
        config.ScaleRed = ScaleRed;
        config.ScaleValue = ScaleValue;
    }
}
