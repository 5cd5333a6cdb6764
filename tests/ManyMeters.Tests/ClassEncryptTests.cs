using System.Security.Cryptography;
using ManyMeters.Services;
using Xunit;

namespace ManyMeters.Tests;

/// <summary>
/// The licence key's cipher (ClassEncrypt), under keys other than the product name: no text here
/// deciphers under "ManyMeters", so none of them registers a licence.
/// </summary>
public class ClassEncryptTests
{
    private const string LongKey = "MeterGadget";        // longer than DES's 8 bytes: XOR-folded
    private const string ShortKey = "PC1";               // shorter: zero-padded
    private const string PlainText = "MM-2026-ABCD-EFGH";
    private const string LongKeyCipher = "YgQclodqSKWf5Fp8Ow+bJ79MaoOLNYcU";
    private const string ShortKeyCipher = "XUM7r9pCnMr0YZ77RhmnGY8kDPItYOkZ";

    [Theory]
    [InlineData(LongKey, LongKeyCipher)]
    [InlineData(ShortKey, ShortKeyCipher)]
    public void TextRoundTripsUnderItsKey(string key, string cipherText)
    {
        // The fixed expected text holds only if the same plaintext and key always encrypt to the
        // same output.
        Assert.Equal(cipherText, ClassEncrypt.EncryptString(PlainText, key));
        Assert.Equal(PlainText, ClassEncrypt.DecryptString(cipherText, key));
    }

    [Theory]
    [InlineData(LongKeyCipher, "MeterGadgez")]                      // differs only past the 8th byte
    [InlineData(LongKeyCipher, ShortKey)]                           // wrong key
    [InlineData(LongKeyCipher, "ManyMeters")]                       // the product name: a licence is refused
    [InlineData("YgQclodqSKWf5Fp8Ow+bJ79MaoOLNYcV", LongKey)]       // damaged text
    [InlineData("not a licence key", LongKey)]                      // not Base64
    public void WrongKeyOrDamagedTextDoesNotGiveTextBack(string cipherText, string key)
    {
        // A decrypt may throw or return other text; both count as failure, and a null result
        // passes the assertion.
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
