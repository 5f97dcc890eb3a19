/*
 * Reads the stored serial record and checks serial/license-code pairs, using the same DES key,
 * registry location, digit groups and scramble order as ChartSoftwareSecureLicenseProvider. The
 * constructor loads the serial once, or builds a freshly stamped trial serial when none is stored.
 * ValidateAndRegister runs CheckLicense and, when asked to, overwrites the stored record. The
 * provider's GetLicense then reads that record: field "03" for a full license, or a fresh "01"
 * trial stamp for a beta code.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;

/// <summary>
/// Reads the stored serial key and validates serial / license key pairs.
/// </summary>
internal class SerialKeyManager
{
    private static int productCode = 39669;
    private static byte[] desKey = new byte[] { 0x01, 0x23, 0x45, 0x67, 0x89, 0xab, 0xcd, 0xef };
    private static byte[] desIV = new byte[] { 0x7C, 0x2F, 0x16, 0x1B, 0x99, 0x82, 0xf1, 0xf2 };
    /// <summary>
    /// keyOrder[n] is where character n of the license code belongs in the decimal text; license
    /// character 0 goes to position 14, as in testLicense.
    /// </summary>
    private static int[] keyOrder = new int[] { 14, 1, 5, 9, 8, 13, 11, 0, 4, 10, 7, 3, 12, 2, 15, 6 };

    private string serialKey;
    private string subKeyName = "Profile.Control.Data";
    private string userSubKeyName = "ProductPenguin";

    internal SerialKeyManager()
    {
        this.serialKey = ReadSerialKey();
    }

    /// <summary>
    /// this() runs first, so the serial is read with the default key names; the names passed here
    /// only affect later writes in ValidateAndRegister.
    /// </summary>
    internal SerialKeyManager(string subKeyName, string userSubKeyName) : this()
    {
        this.subKeyName = subKeyName;
        this.userSubKeyName = userSubKeyName;
    }

    internal string SerialKey
    {
        get { return this.serialKey; }
    }

    internal int ValidateSerial(string licenseKey, bool register)
    {
        return ValidateAndRegister(this.serialKey, licenseKey, productCode, register);
    }

    internal int ValidateSerialWithKey(string serial, string licenseKey, bool register)
    {
        return ValidateAndRegister(serial, licenseKey, productCode, register);
    }

    /// <summary>
    /// Returns 0, 1 or 2 as CheckLicense does. Any exception, such as non-digit input or a null
    /// key, counts as 0. Registration uses the first 13 characters of the stored serial even when
    /// ValidateSerialWithKey supplied another serial, so it needs a stored or trial serial.
    /// </summary>
    internal int ValidateAndRegister(string serial, string licenseKey, int code, bool register)
    {
        int status;
        try
        {
            status = CheckLicense(serial, licenseKey, code);
        }
        catch
        {
            status = 0;
        }

        if (status != 0 && register)
        {
            string record;
            if (status == 1)
            {
                // 13 + "03-" + 16 gives 32 characters, with version field "03", which GetLicense
                // treats as a full license.
                record = this.serialKey.Substring(0, 13) + "03-" + licenseKey;
            }
            else
            {
                record = this.serialKey.Substring(0, 13) + "01-0000000000000000";
                string stamp = GetSecondsSinceBase();
                record = record.Remove(record.Length - stamp.Length, stamp.Length) + stamp;
            }
            // Same 8-character random prefix as the provider. Encoding.ASCII turns a pad character
            // above 127 into '?', which readers skip anyway.
            record = record.PadLeft(record.Length + 8, (char)(ushort)(new Random().NextDouble() * 255));
            byte[] encrypted = (byte[])Encrypt(Encoding.ASCII.GetBytes(record));
            if (encrypted != null && encrypted.Length != 0)
            {
                // Writes only when both keys already exist; nothing is created here.
                RegistryKey rootKey = Registry.ClassesRoot.OpenSubKey(this.subKeyName, true);
                if (rootKey != null)
                {
                    RegistryKey userKey = rootKey.OpenSubKey(this.userSubKeyName, true);
                    if (userKey != null)
                    {
                        userKey.SetValue("", encrypted);
                        userKey.Close();
                    }
                    rootKey.Close();
                }
            }
        }
        return status;
    }

    /// <summary>
    /// Same test as the provider's testLicense, with letter bounds compared directly. Input that is
    /// not 32 and 16 ASCII bytes returns 0; a null argument throws, and ValidateAndRegister catches
    /// it.
    /// </summary>
    private static int CheckLicense(string serial, string licenseKey, int code)
    {
        ASCIIEncoding ascii = new ASCIIEncoding();
        byte[] serialBytes = ascii.GetBytes(serial);
        byte[] keyBytes = ascii.GetBytes(licenseKey);
        if (serialBytes.Length != 32 || keyBytes.Length != 16)
            return 0;

        long sn = Convert.ToInt32(serialBytes[0]) + Convert.ToInt32(serialBytes[1]) + Convert.ToInt32(serialBytes[2]);

        byte[] digits = new byte[16];
        Array.Copy(serialBytes, 16, digits, 0, 16);
        long part2 = ReadGroup(ascii, digits, 2, 5, 13, 11);
        long part3 = ReadGroup(ascii, digits, 0, 12, 6, 9);
        long part4 = ReadGroup(ascii, digits, 1, 4, 7, 10);
        long part1 = ReadGroup(ascii, digits, 3, 8, 14, 15);

        keyBytes.CopyTo(digits, 0);
        bool isBeta = false;
        if (digits[0] >= 'E' && digits[0] <= 'N' && digits[1] >= 'P' && digits[1] <= 'Y')
        {
            isBeta = true;
            digits[0] = Convert.ToByte(digits[0] - 'E' + '0');
            digits[1] = Convert.ToByte(digits[1] - 'P' + '0');
        }
        digits[3] = Convert.ToByte(digits[3] - 'A' + '0');
        digits[8] = Convert.ToByte(digits[8] - 'F' + '0');
        digits[9] = Convert.ToByte(digits[9] - 'Q' + '0');

        byte[] ordered = new byte[16];
        for (int n = 0; n < 16; n++)
        {
            ordered[keyOrder[n]] = digits[n];
        }

        long value = Convert.ToInt32(ascii.GetString(ordered));
        if ((value - (part1 + part2 + part3 + part4 - sn)) % code == 0)
        {
            return isBeta ? 2 : 1;
        }
        return 0;
    }

    /// <summary>
    /// Reads the four characters at the given positions as one decimal number; a non-digit makes
    /// Convert.ToInt32 throw FormatException.
    /// </summary>
    private static long ReadGroup(ASCIIEncoding ascii, byte[] digits, int first, int second, int third, int fourth)
    {
        byte[] group = new byte[] { digits[first], digits[second], digits[third], digits[fourth] };
        return Convert.ToInt32(ascii.GetString(group));
    }

    /// <summary>
    /// Seconds since 15 March 2000 (10,000,000 ticks per second), the same base used by the
    /// provider.
    /// </summary>
    private static string GetSecondsSinceBase()
    {
        DateTime baseTime = new DateTime(2000, 3, 15);
        return ((DateTime.Now.Ticks - baseTime.Ticks) / 10000000L).ToString();
    }

    /// <summary>
    /// Same 32-character "…-01-" trial layout as the provider, with the seconds count in the tail;
    /// nothing is written to the registry.
    /// </summary>
    private string CreateTrialSerial()
    {
        string serial = "DSP.05.00.00-0" + Convert.ToString(1) + "-0000000000000000";
        string stamp = GetSecondsSinceBase();
        return serial.Remove(serial.Length - stamp.Length, stamp.Length) + stamp;
    }

    /// <summary>
    /// Returns null when either key name is null or empty. It falls back to a trial serial when the
    /// record is absent, and extracts the stored record the same way as the provider's
    /// getSoftwareLicense(byte[]).
    /// </summary>
    private string ReadSerialKey()
    {
        string serial = null;
        bool found = false;
        if (!string.IsNullOrEmpty(this.subKeyName) && !string.IsNullOrEmpty(this.userSubKeyName))
        {
            RegistryKey rootKey = Registry.ClassesRoot.OpenSubKey(this.subKeyName);
            if (rootKey != null)
            {
                foreach (string name in rootKey.GetSubKeyNames())
                {
                    if (name != this.userSubKeyName)
                        continue;

                    RegistryKey userKey = rootKey.OpenSubKey(name);
                    if (userKey == null)
                        break;

                    object value = userKey.GetValue("");
                    if (value != null)
                    {
                        byte[] plain = (byte[])Decrypt((byte[])value);
                        if (plain.Length == 72)
                            serial = Encoding.Unicode.GetString(plain).Substring(4, 32);
                        else
                            serial = Encoding.ASCII.GetString(plain).Substring(8, 32);
                        found = true;
                    }
                    userKey.Close();
                    break;
                }
                rootKey.Close();
            }
            if (!found)
            {
                serial = CreateTrialSerial();
            }
        }
        return serial;
    }

    private static object Encrypt(object input)
    {
        return Transform(input, true);
    }

    private static object Decrypt(object input)
    {
        return Transform(input, false);
    }

    /// <summary>
    /// A string input is encoded as UTF-16 and the result decoded back to a string; a byte array
    /// gives a byte array. Only encryption closes the CryptoStream before ToArray.
    /// </summary>
    private static object Transform(object input, bool encrypt)
    {
        if (input == null)
            return null;

        byte[] data = input is string ? Encoding.Unicode.GetBytes((string)input) : (byte[])input;
        MemoryStream source = new MemoryStream(data, false);
        MemoryStream result = new MemoryStream();
        DES des = new DESCryptoServiceProvider();
        ICryptoTransform transform = encrypt ? des.CreateEncryptor(desKey, desIV) : des.CreateDecryptor(desKey, desIV);
        CryptoStream crypto = new CryptoStream(result, transform, CryptoStreamMode.Write);

        byte[] buffer = new byte[256];
        long position = 0;
        long length = source.Length;
        while (position < length)
        {
            int read = source.Read(buffer, 0, 256);
            crypto.Write(buffer, 0, read);
            if (read == 0)
                position = length;
            else if (read < des.BlockSize)
                position += read;
            else
                position += read / des.BlockSize * des.BlockSize;
        }

        if (encrypt)
            crypto.Close();

        byte[] output = result.ToArray();
        if (input is string)
            return Encoding.Unicode.GetString(output);
        return output;
    }
}
