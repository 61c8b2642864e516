using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Encrypts the save values: AES (CBC, PKCS7) of the UTF-8 text with a fixed key and IV, as
/// base64. Decrypt of "" is "", which is what PlayerPrefs.GetString gives for a missing key.
/// </summary>
public static class AES
{
    static readonly byte[] Key = Encoding.UTF8.GetBytes("kQ3v8ZtN1wLx6RbP0sYe4HjM7cUa2DfG");
    static readonly byte[] IV = Encoding.UTF8.GetBytes("T5nW9qK2mR7xB4zL");

    public static string Encrypt(string text)
    {
        using (Aes aes = Aes.Create())
        using (ICryptoTransform t = aes.CreateEncryptor(Key, IV))
        {
            byte[] plain = Encoding.UTF8.GetBytes(text);
            return Convert.ToBase64String(t.TransformFinalBlock(plain, 0, plain.Length));
        }
    }

    public static string Decrypt(string text)
    {
        if (text.Length == 0)
        {
            return text;
        }
        using (Aes aes = Aes.Create())
        using (ICryptoTransform t = aes.CreateDecryptor(Key, IV))
        {
            byte[] cipher = Convert.FromBase64String(text);
            return Encoding.UTF8.GetString(t.TransformFinalBlock(cipher, 0, cipher.Length));
        }
    }
}
