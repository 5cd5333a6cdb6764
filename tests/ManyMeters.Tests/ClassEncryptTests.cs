using System.Security.Cryptography;
using ManyMeters.Services;
using Xunit;

namespace ManyMeters.Tests;

/// <summary>
/// The licence key's cipher, as LicenseService uses it: a key is enciphered under the product name,
/// and license.dat holds that key enciphered again under the computer's name.
/// </summary>
public class ClassEncryptTests
{
    private const string ProductName = "ManyMeters";     // longer than DES's 8 bytes: XOR-folded
    private const string ComputerName = "PC1";           // shorter: zero-padded
    private const string PlainText = "MM-2026-ABCD-EFGH";
    private const string LicenseKey = "4i6orhujfw4y/mxFRn/aUAJ2+2pZ5gPJ";
    private const string StoredCipher = "Edd/3y5CIbeYUGdlzjFkV6alxU9APfZDDS7qYbimqK6UTC4Sd/7TPg==";

    [Fact]
    public void KeyEncipheredUnderProductNameDeciphersBack()
    {
        Assert.Equal(LicenseKey, ClassEncrypt.EncryptString(PlainText, ProductName));
        Assert.Equal(PlainText, ClassEncrypt.DecryptString(LicenseKey, ProductName));
    }

    [Fact]
    public void PerComputerCipherUnderShortNameRoundTrips()
    {
        Assert.Equal(StoredCipher, ClassEncrypt.EncryptString(LicenseKey, ComputerName));
        Assert.Equal(LicenseKey, ClassEncrypt.DecryptString(StoredCipher, ComputerName));
    }

    [Theory]
    [InlineData(LicenseKey, "ManyMeterz")]                         // wrong key, differing only past the 8th byte
    [InlineData(LicenseKey, "PC1")]                                // wrong key
    [InlineData("4i6orhujfw4y/mxFRn/aUAJ2+2pZ5gPK", ProductName)]  // damaged text
    [InlineData("not a licence key", ProductName)]                 // not Base64
    public void WrongKeyOrDamagedTextDoesNotGiveKeyBack(string cipherText, string key)
    {
        string? result;
        try
        {
            result = ClassEncrypt.DecryptString(cipherText, key);
        }
        catch (Exception ex) when (ex is CryptographicException or FormatException)
        {
            result = null;
        }

        Assert.NotEqual(PlainText, result);
    }
}
