/*
 * RC4 for the receipt check. Keys and texts are taken as UTF-8; the cipher bytes are carried as
 * Base64 text so they can sit in JSON and form fields. The receipt code's key comes from
 * EncryptKey, which ships empty: with an empty key nothing is encrypted (both ways give an empty
 * string), so a code sent with it never matches the one that comes back.
 */
using System;
using System.Text;

public class CryptoUtilities
{
    /// <summary>
    /// The key that encrypt_key hands out for the receipt check's code. Ships empty.
    /// </summary>
    public static string EncryptKey = string.Empty;

    public static string encrypt_key()
    {
        return EncryptKey;
    }

    /// <summary>
    /// Encrypts the text with the key.
    /// </summary>
    /// <returns>The cipher as Base64, or an empty string when the key or the text is empty.</returns>
    public static string gc_rc4_encrypt(string key, string plain_text)
    {
        if (string.IsNullOrEmpty(key) || string.IsNullOrEmpty(plain_text))
        {
            return string.Empty;
        }

        return Convert.ToBase64String(rc4(Encoding.UTF8.GetBytes(key), Encoding.UTF8.GetBytes(plain_text)));
    }

    /// <summary>
    /// Decrypts Base64 cipher text made by gc_rc4_encrypt with the same key.
    /// </summary>
    /// <returns>The text, or an empty string when the key is empty or the cipher is not Base64.</returns>
    public static string gc_rc4_decrypt(string key, string cipher_text)
    {
        if (string.IsNullOrEmpty(key) || string.IsNullOrEmpty(cipher_text))
        {
            return string.Empty;
        }

        byte[] cipher_bytes;
        try
        {
            cipher_bytes = Convert.FromBase64String(cipher_text);
        }
        catch (FormatException)
        {
            return string.Empty;
        }

        return Encoding.UTF8.GetString(rc4(Encoding.UTF8.GetBytes(key), cipher_bytes));
    }

    /// <summary>
    /// RC4 is its own inverse: the same key stream is XORed over the data either way.
    /// </summary>
    private static byte[] rc4(byte[] key, byte[] data)
    {
        byte[] s = new byte[256];
        for (int i = 0; i < 256; ++i)
        {
            s[i] = (byte)i;
        }

        // Key scheduling.
        int j = 0;
        for (int i = 0; i < 256; ++i)
        {
            j = (j + s[i] + key[i % key.Length]) & 0xFF;
            byte temp = s[i];
            s[i] = s[j];
            s[j] = temp;
        }

        // Key stream over the data.
        byte[] result = new byte[data.Length];
        int x = 0;
        int y = 0;
        for (int n = 0; n < data.Length; ++n)
        {
            x = (x + 1) & 0xFF;
            y = (y + s[x]) & 0xFF;
            byte temp = s[x];
            s[x] = s[y];
            s[y] = temp;
            result[n] = (byte)(data[n] ^ s[(s[x] + s[y]) & 0xFF]);
        }

        return result;
    }
}
