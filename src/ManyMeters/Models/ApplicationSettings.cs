/*
 * Holds the application's settings: window placement and look, multi-meter layout, the meter list,
 * shared meter behavior, refresh intervals and language.
 */
using System.Collections.Generic;

namespace ManyMeters.Models;

public class ApplicationSettings
{
    // ウィンドウ位置・表示設定
    public double WindowLeft { get; set; } = 100;
    public double WindowTop { get; set; } = 100;
    public bool TopMost { get; set; } = false;
    public bool OpacityCancel { get; set; } = false;
    public double Opacity { get; set; } = 1.0;
    public double Size { get; set; } = 1.0;

    // マルチメーター表示設定
    public int MeterCount { get; set; } = 1;
    public int LayoutColumns { get; set; } = 2;
    /// <summary>
    /// Enum properties without initializers start at their type's default value.
    /// </summary>
    public MeterLayout Layout { get; set; }
    public LayoutDirection LayoutDirection { get; set; }
    public LayoutArrangement LayoutArrangement { get; set; }

    // メーターリスト
    public List<MeterConfiguration> Meters { get; set; } = new List<MeterConfiguration>();

    // 共通メーター設定
    public NeedleMovement NeedleMovement { get; set; }
    public ValueDisplayMode ValueDisplayMode { get; set; }

    // 更新頻度
    public int UpdateInterval { get; set; } = 500;
    public int RenderInterval { get; set; } = 100;

    // 言語設定
    public string Language { get; set; } = "";

    /// <summary>
    /// Every new instance starts with one CPU usage meter, matching MeterCount's default of 1.
    /// Meters stays non-empty until a caller clears or replaces it.
    /// </summary>
    public ApplicationSettings()
    {
        // デフォルトで1つのメーターを追加
        Meters.Add(new MeterConfiguration
        {
            MetricType = MetricType.CpuUsage
        });
    }
}
