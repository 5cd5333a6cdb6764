/*
 * Encrypts strings to Base64 DES ciphertext and decrypts them back, deriving both the DES key and
 * the IV from the UTF-8 bytes of a caller-supplied passphrase. EncryptString and DecryptString
 * size those bytes the same way through ResizeBytesArray, so a string must be decrypted with the
 * same passphrase it was encrypted with.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace ManyMeters.Services;

public static class ClassEncrypt
{
    #region 暗号化

    public static string EncryptString(string str, string key)
    {
        byte[] plainTextBytes = Encoding.UTF8.GetBytes(str);

        using (var desp = DES.Create())
        {
            byte[] keyIv = Encoding.UTF8.GetBytes(key);
            desp.Key = ResizeBytesArray(keyIv, desp.Key.Length);
            // DES uses an 8-byte key and an 8-byte block, so Key and IV are resized from the same
            // bytes to the same length and end up identical.
            desp.IV = ResizeBytesArray(keyIv, desp.IV.Length);

            using (MemoryStream msEncrypt = new MemoryStream())
            {
                using (ICryptoTransform enc = desp.CreateEncryptor())
                {
                    using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, enc, CryptoStreamMode.Write))
                    {
                        // 書き込む
                        csEncrypt.Write(plainTextBytes, 0, plainTextBytes.Length);

                        // FlushFinalBlock pads and writes the last partial block; reading the
                        // MemoryStream before this call would lose the final block of ciphertext.
                        csEncrypt.FlushFinalBlock();

                        byte[] buf = msEncrypt.ToArray();
                        string base64EncStr = Convert.ToBase64String(buf);
                        return base64EncStr;
                    }
                }
            }
        }
    }

    #endregion

    #region 復号化

    /// <summary>暗号化された文字列を復号化する</summary>
    /// <param name="str">暗号化された文字列</param>
    /// <returns>復号化された文字列</returns>
    public static string DecryptString(string str, string key)
    {
        using (var desp = DES.Create())
        {
            byte[] keyIv = Encoding.UTF8.GetBytes(key);
            desp.Key = ResizeBytesArray(keyIv, desp.Key.Length);
            desp.IV = ResizeBytesArray(keyIv, desp.IV.Length);

            // Non-Base64 input throws FormatException here, and a wrong passphrase can throw
            // CryptographicException on bad padding during ReadToEnd; the license code catches
            // both.
            byte[] cipherBytes = Convert.FromBase64String(str);
            using (MemoryStream msCipher = new MemoryStream(cipherBytes))
            using (ICryptoTransform dec = desp.CreateDecryptor())
            {
                using (CryptoStream csCipher = new CryptoStream(msCipher, dec, CryptoStreamMode.Read))
                using (StreamReader reader = new StreamReader(csCipher, Encoding.UTF8))
                {
                    // Decrypted bytes that are not valid UTF-8 come back as U+FFFD rather than
                    // throwing.
                    string retStr = reader.ReadToEnd();
                    return retStr;
                }
            }
        }
    }
    #endregion

    /// <summary>配列の大きさを変える</summary>
    /// <param name="bytes">大きさを変える配列</param>
    /// <param name="newSize">新しい配列のサイズ</param>
    /// <returns>新しい配列</returns>
    private static byte[] ResizeBytesArray(byte[] bytes, int newSize)
    {
        // Input no longer than newSize is copied and zero-padded. Longer input is XOR-folded, so
        // byte i lands on position i mod newSize. For example, 10 bytes folded into 8 give
        // b[0]^b[8] and b[1]^b[9] at positions 0 and 1, and b[2] through b[7] unchanged.
        byte[] newBytes = new byte[newSize];

        if (bytes.Length <= newSize)
        {
            //新しい配列の方が大きいか同じ時は、
            //後の余った部分に0が入った状態で返す
            for (int i = 0; i < bytes.Length; i++)
            {
                newBytes[i] = bytes[i];
            }
        }
        else
        {
            int pos = 0;
            for (int i = 0; i < bytes.Length; i++)
            {
                //新しい配列の方が小さい時は、
                //ループしながら XOR を適用していく
                newBytes[pos++] ^= bytes[i];
                if (pos >= newBytes.Length)
                {
                    pos = 0;
                }
            }
        }

        return newBytes;
    }
}
