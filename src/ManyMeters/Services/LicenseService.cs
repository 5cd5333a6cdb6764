/*
 * Keeps the license registration state for the non-store build, persists it as JSON under the
 * app's local folder, and drives a timed "not registered" banner. RegisterLicense accepts a key
 * only if it decrypts, with the product name as passphrase, to printable text. It then keeps the
 * key itself rather than the decrypted text and calls SaveLicense, which encrypts the key again
 * with the machine name. LoadLicense undoes both layers, so the saved file restores the key only
 * under the same COMPUTERNAME value it was written with. In the store build IsLicensed is always
 * true, and loading and saving do nothing.
 */
using System;
using System.IO;
using System.Text.Json;

namespace ManyMeters.Services;

public class LicenseService : ILicenseService
{
    private const string ProductName = "ManyMeters";
    private const string LicenseFileName = "license.dat";
    private readonly string _licenseFilePath;

    /// <summary>
    /// Together with _lastShowStart, holds the banner schedule; both change only inside
    /// EvaluateShowSchedule.
    /// </summary>
    private bool _isCurrentlyShowing;
    private const int ShowIntervalSeconds = 180;
    private const int ShowDurationSeconds = 10;
    private string? _licenseKey;
    /// <summary>
    /// MinValue makes the first check see far more than 180 elapsed seconds, so the banner shows on
    /// the very first call.
    /// </summary>
    private DateTime _lastShowStart = DateTime.MinValue;

    public LicenseService()
    {
        _licenseFilePath = Path.Combine(App.LocalAppFolder, LicenseFileName);
    }

    /// <summary>
    /// ライセンスが登録されているか
    /// </summary>
    public bool IsLicensed
    {
        get
        {
            if (App.IsStoreApp) return true;

            return !string.IsNullOrEmpty(_licenseKey);
        }
    }

    /// <summary>
    /// 登録されているライセンスキー
    /// </summary>
    public string? LicenseKey => _licenseKey;

    /// <summary>
    /// ライセンス未登録時の最大メーター数
    /// </summary>
    public int MaxMetersWithoutLicense => 3;

    /// <summary>
    /// ライセンス登録時の最大メーター数
    /// </summary>
    public int MaxMetersWithLicense => 20;

    /// <summary>
    /// 「This license is not registered」表示が必要か
    /// 未ライセンス時：3分に1回、10秒間表示
    /// </summary>
    public bool ShouldShowUnlicensedLabel()
    {
        if (App.IsStoreApp) return false;
        if (IsLicensed) return false;

        // The schedule moves forward only when this is polled, so a late call stretches whichever
        // phase is current.
        return EvaluateShowSchedule(DateTime.Now);
    }

    /// <summary>
    /// 表示スケジュールを評価
    /// </summary>
    private bool EvaluateShowSchedule(DateTime now)
    {
        // 表示中の場合
        if (_isCurrentlyShowing)
        {
            // 10秒経過したら非表示にする
            if ((now - _lastShowStart).TotalSeconds >= ShowDurationSeconds)
            {
                // _lastShowStart is left alone on hiding, so the 180-second interval keeps
                // counting from the start of this showing.
                _isCurrentlyShowing = false;
                return false;
            }

            return true; // 10秒経過するまで表示
        }

        // 非表示中の場合
        // 3分経過したら表示開始
        if ((now - _lastShowStart).TotalSeconds >= ShowIntervalSeconds)
        {
            // Restarting the clock here means a showing at t=0 hides at the first call with t≥10
            // and shows again at the first call with t≥180.
            _lastShowStart = now;
            _isCurrentlyShowing = true;
            return true;
        }

        return false;
    }

    /// <summary>
    /// ライセンスキーを登録
    /// </summary>
    public (bool success, string message) RegisterLicense(string licenseKey)
    {
        // Blank or whitespace-only input is rejected before any decryption is attempted.
        if (string.IsNullOrWhiteSpace(licenseKey))
        {
            return (false, Helpers.LocalizationHelper.GetString("MsgLicenseKeyEmpty"));
        }

        try
        {
            // The trimmed form is what gets stored and saved.
            var trimmedKey = licenseKey.Trim();
            // A malformed or foreign key either throws here or decrypts to garbage; both cases end
            // as MsgLicenseInvalid.
            var plainText = ClassEncrypt.DecryptString(trimmedKey, ProductName);
            if (!IsPlausibleLicensePlaintext(plainText))
            {
                return (false, Helpers.LocalizationHelper.GetString("MsgLicenseInvalid"));
            }

            // The Base64 key itself is kept, not its decrypted text, so LoadLicense can repeat the
            // same check.
            _licenseKey = trimmedKey;
            // SaveLicense swallows its own failures, so success is reported even if the file was
            // not written.
            SaveLicense();

            return (true, Helpers.LocalizationHelper.GetString("MsgLicenseRegisterSuccess"));
        }
        catch (Exception)
        {
            return (false, Helpers.LocalizationHelper.GetString("MsgLicenseInvalid"));
        }
    }

    /// <summary>
    /// ライセンス情報を読み込む
    /// </summary>
    public void LoadLicense()
    {
        // ストアアプリ版はライセンス管理不要
        if (App.IsStoreApp)
        {
            return;
        }

        try
        {
            // A missing file, a null deserialization result or an empty CipherKey leaves
            // _licenseKey as it was.
            if (File.Exists(_licenseFilePath))
            {
                var json = File.ReadAllText(_licenseFilePath);
                var license = JsonSerializer.Deserialize<LicenseData>(json);

                if (license != null && !string.IsNullOrEmpty(license.CipherKey))
                {
                    var computerName = Environment.GetEnvironmentVariable("COMPUTERNAME") ?? "DEFAULT";
                    // This removes the outer layer written by SaveLicense, using the same DEFAULT
                    // fallback. If it throws, control goes to the outer catch, which clears the
                    // key.
                    var licenseKey = ClassEncrypt.DecryptString(license.CipherKey, computerName);
                    try
                    {
                        var plainText = ClassEncrypt.DecryptString(licenseKey, ProductName);
                        // This is the same test RegisterLicense applies, so a file whose key no
                        // longer decrypts to printable text clears the key instead of keeping it.
                        _licenseKey = IsPlausibleLicensePlaintext(plainText) ? licenseKey : null;
                    }
                    catch
                    {
                        _licenseKey = null;
                    }
                }
            }
        }
        catch (Exception)
        {
            _licenseKey = null;
        }
    }

    /// <summary>
    /// ライセンスを保存暗号化  
    /// </summary>
    public void SaveLicense()
    {
        if (App.IsStoreApp)
        {
            return;
        }

        try
        {
            var directory = Path.GetDirectoryName(_licenseFilePath);
            if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
            {
                // The folder is created first because File.WriteAllText does not create missing
                // directories.
                Directory.CreateDirectory(directory);
            }

            // A null or empty key deletes the file instead of writing an empty record.
            if (!string.IsNullOrEmpty(_licenseKey))
            {
                // PC名をキーにして暗号化
                var computerName = Environment.GetEnvironmentVariable("COMPUTERNAME") ?? "DEFAULT";
                var cipherKey = ClassEncrypt.EncryptString(_licenseKey, computerName);

                var licenseData = new LicenseData
                {
                    CipherKey = cipherKey,
                    ComputerName = computerName,
                    UserName= System.Environment.UserName
                };

                // ComputerName and UserName are written alongside the key, but LoadLicense reads
                // only CipherKey.
                var json = JsonSerializer.Serialize(licenseData, new JsonSerializerOptions
                {
                    WriteIndented = true
                });
                File.WriteAllText(_licenseFilePath, json);
            }
            else
            {
                // ライセンスキーがない場合はファイルを削除（なければ何もしない）
                if (File.Exists(_licenseFilePath))
                {
                    File.Delete(_licenseFilePath);
                }
            }
        }
        catch (Exception)
        {
            // 保存失敗しても動作は継続（何もしない）
        }
    }

    /// <summary>
    /// 復号後の文字列がライセンスの平文として妥当かどうかを判定する。
    /// 空文字、置換文字や制御文字を含む場合は false（無効キーを保持しない）。
    /// </summary>
    static bool IsPlausibleLicensePlaintext(string? text)
    {
        // This runs after decryption. A wrong key tends to produce bytes that StreamReader turns
        // into U+FFFD or control characters, and any one such character rejects the whole text.
        // For example, text containing a tab fails, because a tab is a control character.
        if (string.IsNullOrEmpty(text))
            return false;

        foreach (var ch in text)
        {
            if (ch == '\uFFFD')
                return false;
            if (char.IsControl(ch))
                return false;
        }

        return true;
    }

    private class LicenseData
    {
        /// <summary>
        /// Empty defaults keep the properties non-null when a JSON field is absent; LoadLicense's
        /// IsNullOrEmpty check then treats a missing key as no license.
        /// </summary>
        public string CipherKey { get; set; } = "";
        public string ComputerName { get; set; } = "";
        public string UserName { get; set; } = "";

    }
}
