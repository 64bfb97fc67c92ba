// Working replacement for the CryptedPlayerPrefs plug-in: PlayerPrefs with keys and values stored encrypted
// (AES, Base64), read back unchanged.
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class CryptedPlayerPrefs
{
    static readonly Aes aes = CreateAes();

    static Aes CreateAes()
    {
        var a = Aes.Create();
        a.Key = SHA256.HashData(Encoding.UTF8.GetBytes("CryptedPlayerPrefs.key"));
        return a;
    }

    static readonly byte[] iv = MD5.HashData(Encoding.UTF8.GetBytes("CryptedPlayerPrefs.iv"));

    static string Encrypt(string plain)
    {
        return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(plain), iv));
    }

    static string Decrypt(string cipher)
    {
        return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(cipher), iv));
    }

    static string Get(string key)
    {
        string k = Encrypt(key);
        return PlayerPrefs.HasKey(k) ? Decrypt(PlayerPrefs.GetString(k)) : null;
    }

    static void Set(string key, string value) { PlayerPrefs.SetString(Encrypt(key), Encrypt(value)); }

    public static void DeleteKey(string key) { PlayerPrefs.DeleteKey(Encrypt(key)); }

    public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
    public static int GetInt(string key, int defaultValue = 0)
    {
        string v = Get(key);
        return v != null && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue;
    }

    public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }
    public static float GetFloat(string key, float defaultValue = 0f)
    {
        string v = Get(key);
        return v != null && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : defaultValue;
    }

    public static void SetString(string key, string value) { Set(key, value); }
    public static string GetString(string key, string defaultValue = "") { return Get(key) ?? defaultValue; }
}
