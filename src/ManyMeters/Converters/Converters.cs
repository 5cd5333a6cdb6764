/*
 * Provides WPF binding helpers: a two-way converter that links an enum property to a radio
 * button's checked state, a one-way converter that turns a MeterDesignType into a multi-line
 * Japanese description, and a validation rule that accepts only strings that parse to a number
 * within a configurable inclusive range. The converters keep no state. The rule's bounds are
 * per-instance settable properties.
 */
using ManyMeters.Models;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ManyMeters.Converters;

/// <summary>
/// enum→bool変換（RadioButton用）
/// </summary>
public class EnumBoolConverter : IValueConverter
{
    /// <summary>
    /// Compares the value's ToString with the parameter's ToString, ignoring case, so a parameter
    /// "classic" checks the button when the value is Classic. A null on either side yields false,
    /// meaning unchecked.
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is null || parameter is null) return false;
        return (value.ToString() ?? "").Equals(parameter.ToString() ?? "", StringComparison.OrdinalIgnoreCase);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Only a true value, meaning the button became checked, writes back to the source.
        // Unchecking returns Binding.DoNothing so that a button losing selection within a group
        // does not overwrite the value set by the newly checked one.
        if (value is bool boolValue && boolValue && parameter is not null)
        {
            // Enum.Parse here is case-sensitive and throws ArgumentException if the parameter is
            // not a member name or numeric value of targetType.
            return Enum.Parse(targetType, parameter.ToString() ?? "");
        }
        return Binding.DoNothing;
    }
}

/// <summary>
/// メーターデザイン説明取得コンバーター
/// </summary>
public class DesignDescriptionConverter : IValueConverter
{
    /// <summary>
    /// Each known design maps to a Japanese description with \n line breaks for multi-line display.
    /// An enum value without a case falls to the discard arm and yields an empty string rather than
    /// null.
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is MeterDesignType designType)
        {
            return designType switch
            {
                MeterDesignType.Classic => "クラシックなアナログメーター。\nグラデーション背景と立体的な針で\n伝統的な計器の雰囲気を再現。",
                MeterDesignType.Modern => "フラットでシンプルなデザイン。\nモダンなUIに馴染む\nミニマルな外観。",
                MeterDesignType.Vortex => "渦巻くエネルギーをモチーフに。\n紫とシアンの螺旋パターンで\n神秘的なパワーを表現。",
                MeterDesignType.Neon => "サイバーパンク風のグロー効果。\n暗い背景に映えるネオンカラーで\n未来的な雰囲気を演出。",
                MeterDesignType.Gauge => "立体的な金属調メーター。\nメカニカルで精密機器のような\n高級感のあるデザイン。",
                MeterDesignType.Sport => "スポーツカーのタコメーター風。\nレッドゾーンが強調された\nレーシングスタイル。",
                MeterDesignType.Retro => "レトロな青色照明メーター。\n80年代の車載メーターを\n思わせるノスタルジックな外観。",
                MeterDesignType.Luxury => "高級車風のクリーム色メーター。\nエレガントで落ち着いた\nラグジュアリーなデザイン。",
                MeterDesignType.Eclipse => "日食のコロナをモチーフに。\n漆黒の中心から放射される\n金色の輝きが美しいデザイン。",
                MeterDesignType.Racing => "カラフルなレーシングメーター。\nグラデーション目盛りで\n派手なモータースポーツ風。",
                MeterDesignType.Carbon => "カーボンファイバー調。\nメタリックオレンジの針と\n高性能車を連想させるデザイン。",
                MeterDesignType.ClassicCustom => "Classicベースのカスタム用。\n色やスタイルを自由に\nカスタマイズ可能。",
                MeterDesignType.Stealth => "ミリタリー暗視スコープ風。\nダークグリーンの暗い配色で\nステルス感を演出。",
                MeterDesignType.Plasma => "プラズマエネルギー風。\n紫とマゼンタの発光で\n幻想的な雰囲気。",
                MeterDesignType.Titanium => "チタン合金のブラッシュドメタル。\n精密機器のような質感で\n上品な金属光沢。",
                MeterDesignType.HUD => "ヘッドアップディスプレイ風。\n戦闘機のHUDを模した\n近未来的な表示。",
                MeterDesignType.Inferno => "灼熱の炎をモチーフに。\n赤から黄色へ燃え上がる\n迫力のあるデザイン。",
                MeterDesignType.Arctic => "氷のように冷たい配色。\n青白い光で凍てつく\n北極圏をイメージ。",
                MeterDesignType.Midnight => "深い夜空をイメージ。\n紺色の背景に輝く\n星のような目盛り。",
                MeterDesignType.Forge => "溶鉱炉の赤熱を再現。\n黒い鍛冶場に赤く光る\n力強いデザイン。",
                MeterDesignType.Phantom => "幻影のように淡い表示。\n半透明のゴーストエフェクトで\n神秘的な雰囲気。",
                MeterDesignType.Quantum => "量子コンピュータをイメージ。\nティールと六角形格子で\n冷たい知性を表現。",
                MeterDesignType.Origami => "和紙折り紙の明色デザイン。\n16のファセットと藍色の針で\n日本的な静謐さを演出。",
                MeterDesignType.Aurora => "夜空に流れる極光の帯。\n緑紫グラデーションと星粒で\n幻想的な宇宙感。",
                MeterDesignType.Bioluminescent => "深海の発光生物がモチーフ。\n漆黒に脈動するティール光で\n生物的な「呼吸」を表現。",
                MeterDesignType.SolarFlare => "太陽コロナの白熱コア。\n放射状フレアと黒点で\n燃えるような迫力。",
                MeterDesignType.Rainbow => "虹の七色を多色アークに展開。\n値の進捗が直感的に分かる\nカラフルなデザイン。",
                MeterDesignType.VU => "1962年型真空管VUメーター。\nベージュ文字盤と赤針で\n本格的なリアル感。",
                MeterDesignType.Aviation => "航空機の姿勢指示計風。\n空と地のホライゾン＋多色ゾーンで\nコックピット感覚。",
                MeterDesignType.Tachometer => "自動車のRPMタコメーター。\n黒文字盤＋レッドゾーンの\nスポーツカー的読みやすさ。",
                MeterDesignType.Pressure => "工業用ブルドン管圧力計。\n真鍮ベゼルと明朝体目盛りで\n老朽化まで含めたリアリズム。",
                MeterDesignType.Holographic => "透過ホログラムHUD。\n六角形と四隅ブラケットで\n映写されている感を演出。",
                MeterDesignType.Neural => "AIニューラルネットワーク。\n14ノードと紫マゼンタ配色で\n「学習中」の有機的動き。",
                MeterDesignType.Tron => "TRONレガシー風グリッド。\n青グリッドと橙の針で\nサイバー世界観を構築。",
                MeterDesignType.Hyperspeed => "ワームホール突入の感覚。\n後退するリングと放射ストリークで\n加速感を表現。",
                MeterDesignType.Mercury => "クロームベゼルと液体水銀。\n波打つ青いアークで\n高級感のある質感。",
                _ => "",
            };
        }
        // Reached for any input that is not a MeterDesignType, including null, so the bound text
        // shows nothing.
        return "";
    }

    /// <summary>
    /// Supports one-way bindings only; a TwoWay or OneWayToSource binding would throw here.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}

/// <summary>
/// 数値検証ルール
/// </summary>
public class NumericValidationRule : ValidationRule
{
    /// <summary>
    /// Both bounds are inclusive. With the defaults, "0" and "360" pass, while "-0.5" and "360.1"
    /// fail.
    /// </summary>
    public double Minimum { get; set; } = 0.0;
    public double Maximum { get; set; } = 360.0;

    /// <summary>
    /// Checks run in order: blank text, then unparseable text, then out of range. Each failure
    /// returns a message, and any non-string value is rejected.
    /// </summary>
    public override ValidationResult Validate(object value, CultureInfo cultureInfo)
    {
        if (value is string strValue)
        {
            if (string.IsNullOrWhiteSpace(strValue))
            {
                return new ValidationResult(false, "値を入力してください");
            }

            // The overload used parses with the current thread culture's number format, not the
            // cultureInfo argument passed to Validate.
            if (!double.TryParse(strValue, out double doubleValue))
            {
                return new ValidationResult(false, "数値を入力してください");
            }

            if (doubleValue < Minimum || doubleValue > Maximum)
            {
                // The bounds are interpolated into the message, so "0～360" appears with the
                // default values.
                return new ValidationResult(false, $"{Minimum}～{Maximum}の範囲で入力してください");
            }

            return ValidationResult.ValidResult;
        }

        return new ValidationResult(false, "無効な値です");
    }
}
