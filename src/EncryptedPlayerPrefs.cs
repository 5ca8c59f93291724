using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Secure save for progress and purchases. Each value is stored in PlayerPrefs encrypted with
/// AES-GCM under a hashed key name, and the name is bound to the value, so a value edited by hand
/// or copied under another name no longer reads. A missing or unreadable value reads 0, 0f or "".
/// </summary>
public static class EncryptedPlayerPrefs
{
    const string Secret = "vQ8#kT2!rLz9@Wm4$pXc7&Hn"; // secret de l'application
    static byte[] cle; // 32 octets pour AES, puis 32 octets pour le hachage des noms

    /// <summary>
    /// Derives the keys once. Every accessor calls it, so calling it first is optional.
    /// </summary>
    public static void IntialisationStart()
    {
        if (cle == null)
        {
            cle = HKDF.DeriveKey(HashAlgorithmName.SHA256, Encoding.UTF8.GetBytes(Secret), 64);
        }
    }

    static byte[] Nom(string key)
    {
        IntialisationStart();
        return HMACSHA256.HashData(cle.AsSpan(32), Encoding.UTF8.GetBytes(key));
    }

    // Stored text: base64 of nonce (12 bytes), tag (16 bytes), then the encrypted UTF-8 value.
    public static void SetString(string key, string value)
    {
        byte[] nom = Nom(key);
        byte[] data = Encoding.UTF8.GetBytes(value ?? string.Empty);
        byte[] e = new byte[28 + data.Length];
        RandomNumberGenerator.Fill(e.AsSpan(0, 12));
        using (AesGcm aes = new AesGcm(cle.AsSpan(0, 32), 16))
        {
            aes.Encrypt(e.AsSpan(0, 12), data, e.AsSpan(28), e.AsSpan(12, 16), nom);
        }
        PlayerPrefs.SetString(Convert.ToHexString(nom), Convert.ToBase64String(e));
    }

    public static string GetString(string key)
    {
        byte[] nom = Nom(key);
        try
        {
            byte[] e = Convert.FromBase64String(PlayerPrefs.GetString(Convert.ToHexString(nom)));
            if (e.Length < 28)
            {
                return string.Empty;
            }
            byte[] data = new byte[e.Length - 28];
            using (AesGcm aes = new AesGcm(cle.AsSpan(0, 32), 16))
            {
                aes.Decrypt(e.AsSpan(0, 12), e.AsSpan(28), e.AsSpan(12, 16), data, nom);
            }
            return Encoding.UTF8.GetString(data);
        }
        catch (Exception) // texte illisible ou modifié
        {
            return string.Empty;
        }
    }

    public static void SetInt(string key, int value)
    {
        SetString(key, value.ToString(CultureInfo.InvariantCulture));
    }

    public static int GetInt(string key)
    {
        int v;
        return int.TryParse(GetString(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0;
    }

    public static void SetFloat(string key, float value)
    {
        SetString(key, value.ToString("R", CultureInfo.InvariantCulture));
    }

    public static float GetFloat(string key)
    {
        float v;
        return float.TryParse(GetString(key), NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0f;
    }
}
