/*
 * Wraps PlayerPrefs so that each key is stored under an MD5 hash of the key plus a derived salt,
 * and each value is stored encrypted with its own hash appended for checking. The static
 * constructor derives the salt, key and IV once. SetSecurityValue and GetSecurityValue then
 * combine MakeHash with the string Encrypt and Decrypt, which wrap the byte versions. Typed
 * setters turn values into strings, and getters fall back to the caller's default whenever the
 * stored value is missing, unreadable or fails its check.
 */
using System;
using UnityEngine;
using System.Security.Cryptography;
using System.Text;

public class SecurityPlayerPrefs
{
    static string _saltForKey;
    static byte[] _keys;
    static byte[] _iv;

    static int keySize = 256;
    static int blockSize = 128;

    /// <summary>
    /// Length of the hex string MakeHash returns: a 16-byte MD5 digest at two hex digits per byte.
    /// </summary>
    static int _hashLen = 32;

    static SecurityPlayerPrefs()
    {
        byte[] Salt = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

        string keyPhrase = "KEY_PHRASE_PLACEHOLDER";

        string iniVec = "IV_PHRASE_PLACEHOLDER";

        Rfc2898DeriveBytes rfc = new Rfc2898DeriveBytes(keyPhrase, Salt, 1000);

        // 128 bits gives 16 bytes, which Base64 turns into a 24-character string appended to every
        // key before hashing.
        _saltForKey = Convert.ToBase64String(rfc.GetBytes(blockSize / 8));

        Rfc2898DeriveBytes crfc = new Rfc2898DeriveBytes(iniVec, Salt, 1000);

        // Key and IV come one after the other from the same derived stream: the first 32 bytes
        // form the key and the next 16 the IV, so swapping these calls changes both.
        _keys = crfc.GetBytes(keySize / 8);
        _iv = crfc.GetBytes(blockSize / 8);
    }

    public static string MakeHash(string original)
    {
        using (MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider())
        {
            byte[] ori = Encoding.UTF8.GetBytes(original);
            byte[] hashbyte = md5.ComputeHash(ori);

            string hashstr = string.Empty;

            for (int i = 0; i < hashbyte.Length; ++i)
            {
                // Each byte becomes two lowercase hex digits, so the result is always 32
                // characters.
                hashstr += hashbyte[i].ToString("x2");
            }

            return hashstr;
        }
    }

    public static byte[] Encrypt(byte[] bytesToBeEncrypted)
    {
        using (RijndaelManaged rijndaelManaged = new RijndaelManaged())
        {
            rijndaelManaged.KeySize = keySize;
            rijndaelManaged.BlockSize = blockSize;
            rijndaelManaged.Key = _keys;
            rijndaelManaged.IV = _iv;
            rijndaelManaged.Mode = CipherMode.CBC;
            rijndaelManaged.Padding = PaddingMode.PKCS7;

            using (ICryptoTransform encryptor = rijndaelManaged.CreateEncryptor())
            {
                // PKCS7 pads to the 16-byte block, so output length is input length rounded up to
                // the next multiple of 16, gaining a whole block when already aligned.
                return encryptor.TransformFinalBlock(bytesToBeEncrypted, 0, bytesToBeEncrypted.Length);
            }
        }
    }

    public static byte[] Decrypt(byte[] bytesToBeDecrypted)
    {
        using (RijndaelManaged rijndaelManaged = new RijndaelManaged())
        {
            rijndaelManaged.KeySize = keySize;
            rijndaelManaged.BlockSize = blockSize;
            rijndaelManaged.Key = _keys;
            rijndaelManaged.IV = _iv;
            rijndaelManaged.Mode = CipherMode.CBC;
            rijndaelManaged.Padding = PaddingMode.PKCS7;

            using (ICryptoTransform decryptor = rijndaelManaged.CreateDecryptor())
            {
                return decryptor.TransformFinalBlock(bytesToBeDecrypted, 0, bytesToBeDecrypted.Length);
            }
        }
    }

    public static string Encrypt(string input)
    {
        byte[] bytesToBeEncrypted = Encoding.UTF8.GetBytes(input);
        byte[] bytesEncrypted = Encrypt(bytesToBeEncrypted);

        return Convert.ToBase64String(bytesEncrypted);
    }

    public static string Decrypt(string input)
    {
        // Throws FormatException on text that is not Base64 and CryptographicException on bad
        // padding; GetSecurityValue catches both.
        byte[] bytesToBeDecrypted = Convert.FromBase64String(input);
        byte[] bytesDecrypted = Decrypt(bytesToBeDecrypted);

        return Encoding.UTF8.GetString(bytesDecrypted);
    }

    //데이터 저장 시 : 키 해시 + '솔트'
    //+ 데이터와 해시 암호화
    //데이터 읽기  시 : 데이터 복호화 + 해시 검증
    private static void SetSecurityValue(string key, string value)
    {
        string binStr = MakeHash(key + _saltForKey);
        // The plain value's hash is appended before encryption, so the stored text decrypts to the
        // value followed by exactly 32 hex characters.
        string encryptString = Encrypt(value + MakeHash(value));

        PlayerPrefs.SetString(binStr, encryptString);
    }

    private static string GetSecurityValue(string key)
    {
        string binStr = MakeHash(key + _saltForKey);
        string encryptString = PlayerPrefs.GetString(binStr);

        if (string.IsNullOrEmpty(encryptString))
            return string.Empty;

        string originalString;
        try
        {
            originalString = Decrypt(encryptString);
        }
        catch (FormatException)
        {
            return string.Empty;
        }
        catch (CryptographicException)
        {
            return string.Empty;
        }

        // Anything shorter than a hash cannot hold one. A stored empty string decrypts to exactly
        // 32 characters and yields empty data.
        if (_hashLen > originalString.Length)
        {
            return string.Empty;
        }

        string data = originalString.Substring(0, originalString.Length - _hashLen);
        string hash = originalString.Substring(originalString.Length - _hashLen);

        // Empty is also the failure result, so a stored empty value reads the same as a missing or
        // damaged one, and the getters return their default.
        if (MakeHash(data) != hash)
        {
            return string.Empty;
        }

        return data;
    }

    public static void DeleteKey(string key)
    {
        PlayerPrefs.DeleteKey(MakeHash(key + _saltForKey));
    }

    public static void DeleteAll()
    {
        // Clears every PlayerPrefs entry, including ones not written through this class.
        PlayerPrefs.DeleteAll();
    }

    public static void Save()
    {
        PlayerPrefs.Save();
    }

    public static void SetInt(string key, int value)
    {
        SetSecurityValue(key, value.ToString());
    }

    public static void SetLong(string key, long value)
    {
        SetSecurityValue(key, value.ToString());
    }

    public static void SetFloat(string key, float value)
    {
        SetSecurityValue(key, value.ToString());
    }

    public static void SetString(string key, string value)
    {
        SetSecurityValue(key, value);
    }

    public static int GetInt(string key, int defaultValue)
    {
        string value = GetSecurityValue(key);

        if (string.IsNullOrEmpty(value))
            return defaultValue;

        int result = defaultValue;

        // TryParse writes 0 to result on failure, so the default has to be returned explicitly
        // here.
        if (!int.TryParse(value, out result))
        {
            return defaultValue;
        }

        return result;
    }

    public static long GetLong(string key, long defaultValue)
    {
        string value = GetSecurityValue(key);

        if (string.IsNullOrEmpty(value))
            return defaultValue;

        long result = defaultValue;

        if (!long.TryParse(value, out result))
        {
            return defaultValue;
        }

        return result;
    }
    public static float GetFloat(string key, float defaultValue)
    {
        string value = GetSecurityValue(key);

        if (string.IsNullOrEmpty(value))
            return defaultValue;

        float result = defaultValue;

        if (!float.TryParse(value, out result))
        {
            return defaultValue;
        }

        return result;
    }

    public static string GetString(string key, string defaultValue)
    {
        string value = GetSecurityValue(key);

        if (string.IsNullOrEmpty(value))
            return defaultValue;

        return value;
    }

    /// <summary>
    /// Returns the stored encrypted text as is. Passing it to SetRawValue under another key makes
    /// it readable there, because the appended hash covers only the value, not the key.
    /// </summary>
    public static string GetRawValue(string key)
    {
        string binStr = MakeHash(key + _saltForKey);
        string encryptString = PlayerPrefs.GetString(binStr);

        if (string.IsNullOrEmpty(encryptString))
            return string.Empty;

        return encryptString;
    }

    public static void SetRawValue(string key, string value)
    {
        string binStr = MakeHash(key + _saltForKey);

        PlayerPrefs.SetString(binStr, value);
    }

}
