/*
 * Manages the application's UI language. A code taken from settings or the system culture is
 * normalised, checked against the supported set, and mapped to a strings XAML file. That file's
 * resource dictionary is then swapped into the application's merged dictionaries, so resource
 * lookups resolve to the new language. State is kept in static fields; Initialize is the startup
 * entry and SetLanguage the switch point. GetString reads from application resources and falls
 * back to the key itself.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Windows;

namespace ManyMeters.Helpers;

/// <summary>
/// 多言語化ヘルパー
/// </summary>
public static class LocalizationHelper
{
    /// <summary>
    /// Stays "ja" until SetLanguage runs, and changes even when no Application exists to receive
    /// the dictionary.
    /// </summary>
    private static string _currentLanguage = "ja";
    /// <summary>
    /// Tracks only the dictionary this class merged, so a later switch removes exactly that one and
    /// leaves other merged dictionaries in place.
    /// </summary>
    private static ResourceDictionary? _currentDictionary;

    /// <summary>対応言語 (Gauge CSV言語コード)</summary>
    private static readonly HashSet<string> SupportedLanguages = new()
    {
        "ja", "en-us", "en-gb", "en-au", "en-ca", "de", "fr", "es",
        "pt-br", "pt-pt", "it", "ko", "nl", "pl", "sv", "nb", "da", "fi",
        "cs", "tr", "zh-cn", "zh-tw", "zh-hk", "zh-sg"
    };

    /// <summary>言語コード → .xaml ファイル名（未登録のコードはそのまま使用）</summary>
    private static readonly Dictionary<string, string> ResourceFileMap = new()
    {
        ["en-us"] = "en",
        ["en-gb"] = "en",
        ["en-au"] = "en",
        ["en-ca"] = "en",
        ["pt-br"] = "pt",
        ["pt-pt"] = "pt",
        ["zh-cn"] = "zh-CN",
        ["zh-tw"] = "zh-TW",
        ["zh-hk"] = "zh-TW",
        ["zh-sg"] = "zh-CN",
    };

    public static string CurrentLanguage => _currentLanguage;
    public static bool IsJapanese => GetBaseLanguage(_currentLanguage) == "ja";

    /// <summary>アプリ起動時に言語設定を適用</summary>
    public static void Initialize(string languageSetting)
    {
        // An empty or null setting means no stored choice, so the system culture decides. Stored
        // codes pass through MigrateOldCode first.
        var code = string.IsNullOrEmpty(languageSetting)
            ? DetectSystemLanguage()
            : MigrateOldCode(languageSetting);
        SetLanguage(code);
    }

    /// <summary>旧言語コードを Gauge CSV コードへ変換</summary>
    public static string MigrateOldCode(string code)
    {
        // Unknown codes are returned unchanged and are validated later by SetLanguage.
        return code switch
        {
            "en" => "en-us",
            "pt" => "pt-br",
            "zh" => "zh-cn",
            "ja-JP" => "ja",
            _ => code,
        };
    }

    /// <summary>言語コードから language-country のベース言語(ja, en, de など)を抽出</summary>
    public static string GetBaseLanguage(string code)
    {
        // Returns the text before the first hyphen, so "zh-tw" gives "zh". With no hyphen, or a
        // hyphen at position 0, the whole code is returned.
        var i = code.IndexOf('-');
        return i > 0 ? code[..i] : code;
    }

    /// <summary>言語を切り替え</summary>
    public static void SetLanguage(string code)
    {
        // The set uses the default case-sensitive comparer, so "en-US" is not found and falls back
        // to "en-us".
        if (!SupportedLanguages.Contains(code))
            code = "en-us";

        _currentLanguage = code;

        // ResourceFileMap でファイル名を解決（未登録のコードはそのまま使用）
        var fileName = ResourceFileMap.GetValueOrDefault(code, code);

        var uri = new Uri($"Resources/Strings/Strings.{fileName}.xaml", UriKind.Relative);
        // Assigning Source loads the file at this point, so a missing file throws before the
        // merged dictionaries are touched.
        var newDict = new ResourceDictionary { Source = uri };

        var app = Application.Current;
        if (app is null) return;

        // 旧辞書を削除
        if (_currentDictionary is not null)
            app.Resources.MergedDictionaries.Remove(_currentDictionary);

        // Adding the dictionary last makes its keys take precedence over same-named keys in
        // earlier merged dictionaries.
        app.Resources.MergedDictionaries.Add(newDict);
        _currentDictionary = newDict;
    }

    /// <summary>リソース文字列を取得</summary>
    public static string GetString(string key)
    {
        // Any exception during lookup is swallowed, and the key is returned instead.
        try
        {
            var app = Application.Current;
            if (app is not null && app.Resources.Contains(key))
            {
                var value = app.Resources[key];
                if (value is string str)
                {
                    // 空白のみの値は空文字として扱う
                    return str.Trim() == "" ? "" : str;
                }
                // Stringリソースで値未定義（nullが渡ってきた場合）は空文字を返す
                if (value is null)
                    return "";
            }
        }
        catch
        {
            // リソースが見つからない場合はキー名を返す
        }
        // Reached when the key is missing or holds a non-string, non-null value, so untranslated
        // keys show up as their names.
        return key;
    }

    /// <summary>リソース文字列を取得（フォーマット付き）</summary>
    public static string GetString(string key, params object[] args)
    {
        var template = GetString(key);
        try
        {
            // If the template's placeholders do not match the arguments, for example "{1}" with
            // only one argument, the FormatException is caught and the unformatted template is
            // returned.
            return string.Format(template, args);
        }
        catch
        {
            return template;
        }
    }

    /// <summary>システム言語から初期値を決定 → Gauge CSV言語コード</summary>
    public static string DetectSystemLanguage()
    {
        var culture = CultureInfo.CurrentUICulture;
        var lang = culture.TwoLetterISOLanguageName;

        // Only en, pt and zh are narrowed by region. For example, "en-IE" becomes "en-us", "pt-PT"
        // becomes "pt-pt" and "zh-MO" becomes "zh-cn". Other languages use their two-letter code
        // if supported, such as "ko", and otherwise fall back to "en-us".
        return lang switch
        {
            "en" => culture.Name switch
            {
                "en-GB" => "en-gb",
                "en-AU" => "en-au",
                "en-CA" => "en-ca",
                _ => "en-us",
            },
            "pt" => culture.Name.StartsWith("pt-PT") ? "pt-pt" : "pt-br",
            "zh" => culture.Name switch
            {
                "zh-TW" => "zh-tw",
                "zh-HK" => "zh-hk",
                "zh-SG" => "zh-sg",
                _ => "zh-cn",
            },
            _ => SupportedLanguages.Contains(lang) ? lang : "en-us",
        };
    }
}
