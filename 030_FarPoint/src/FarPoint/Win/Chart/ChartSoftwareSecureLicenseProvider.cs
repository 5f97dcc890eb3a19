/*
 * Decides whether a component of the requested type may be created, through the ComponentModel
 * licensing hooks. GetLicense grants a license at once when the requesting instance's assembly is
 * a different assembly with the same public key as the RallaTec assembly. Otherwise, at run time,
 * only a key saved in the license context counts. At design time it reads a DES-encrypted record
 * kept under HKEY_CLASSES_ROOT, creating it through a license dialog the first time. The
 * 32-character record's two-digit field after its first dash selects the full, trial or beta path.
 * setLicenseStatus turns the record into elapsed days, and checkStringLicense decides whether a
 * design-time license is returned. The instance field holds the requesting component only while
 * GetLicense runs, so getSoftwareLicense can build its dialog with it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using Microsoft.Win32;
using System.Text;
using System.Security;
using System.Security.Cryptography;

namespace FarPoint.Win.Chart
{
	/// <summary>
	/// Provide a license for RallaTec in component designer.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
	public class ChartSoftwareSecureLicenseProvider : LicenseProvider
	{
        /// <summary>
        /// DES key and IV shared by sixKey_EncryptCode and sixKey_DecryptDecode. A stored record
        /// can be read back only with this same pair, and SerialKeyManager holds identical bytes so
        /// both classes read and write the same registry value.
        /// </summary>
        private static byte[] _deskey = new byte[] { 0x01, 0x23, 0x45, 0x67, 0x89, 0xab, 0xcd, 0xef };
        private static byte[] _deskeyIV = new byte[] { 0x33, 0x63, 0x37, 0x62, 0xA1, 0xA7, 0xa4, 0xbf };
        /// <summary>
        /// Set near the start of the registry path in GetLicense and reset to null before each
        /// return after that point; getSoftwareLicense passes it to the LicenseDialogGC
        /// constructor.
        /// </summary>
        private object instance;
        private const int _intProductKey = 1;
        private const int _intComputerKey = 7;
        private const int _intEvaluationKey = 3;
        /// <summary>
        /// Used as the multiplier when setLicense builds a license code and as the modulus when
        /// testLicense checks one.
        /// </summary>
        private static int _intProductCode = 39669;
        /// <summary>
        /// Parent key under HKEY_CLASSES_ROOT; the child named by strUserSubKeyName holds the
        /// encrypted record in its default (unnamed) value.
        /// </summary>
        private string strSubKeyName = "Profile.Control.Data";
        private string strUserSubKeyName = "ProductPenguin";

        /// <summary>
        /// Constructor of ChartSoftwareSecureLicenseProvider.
        /// </summary>
        public ChartSoftwareSecureLicenseProvider()
        {
        }
        #region sixKey_EncryptCode, sixKey_DecryptDecode

        /// <summary>
        /// Returns DES ciphertext as a byte array, or null for null input. A string is first
        /// encoded as UTF-16 and anything else must be a byte array, or the cast throws. With the
        /// default PKCS7 padding an n-byte input grows to the next multiple of 8, so a 40-byte
        /// record becomes 48 bytes.
        /// </summary>
        private static object sixKey_EncryptCode(object inObj)
        {
            if (inObj == null)
            {
                return null;
            }
            byte[] inBytes;
            if (inObj is string)
            {
                inBytes = System.Text.Encoding.Unicode.GetBytes((string)inObj);
            }
            else
            {
                inBytes = (byte[])inObj;
            }

            MemoryStream swFileData = new MemoryStream(inBytes, false);
            MemoryStream outMemory = new MemoryStream();
            byte[] Buffer = new byte[256];
            long tmp = 0;
            long Source_FileSize = swFileData.Length;
            int intRead;

            DES DesProvide = new DESCryptoServiceProvider();
            CryptoStream Stream_1 = new CryptoStream(outMemory, DesProvide.CreateEncryptor(_deskey, _deskeyIV), CryptoStreamMode.Write);
            // tmp counts the bytes taken so far, rounded down to whole multiples of BlockSize.
            // When it lags behind the real count (one 100-byte read adds only 64), the next Read
            // returns 0 and that branch ends the loop.
            while (tmp < Source_FileSize)
            {
                intRead = swFileData.Read(Buffer, 0, 256);
                Stream_1.Write(Buffer, 0, intRead);
                if (intRead == 0)
                {
                    tmp = Source_FileSize;
                }
                else if (intRead < DesProvide.BlockSize)
                {
                    tmp = tmp + intRead;
                }
                else
                {
                    tmp = tmp + (intRead / DesProvide.BlockSize) * DesProvide.BlockSize;
                }
            }

            // Closing the CryptoStream writes the final padded block into outMemory; ToArray still
            // works on the closed MemoryStream.
            Stream_1.Close();

            return outMemory.ToArray();
        }

        /// <summary>
        /// Reverses sixKey_EncryptCode with the same key, IV and read loop, and returns a byte
        /// array, or null for null input.
        /// </summary>
        private static object sixKey_DecryptDecode(object inObj)
        {
            if (inObj == null)
            {
                return null;
            }
            byte[] inBytes;
            if (inObj is string)
            {
                inBytes = System.Text.Encoding.Unicode.GetBytes((string)inObj);
            }
            else
            {
                inBytes = (byte[])inObj;
            }

            MemoryStream swFileData = new MemoryStream(inBytes, false);
            MemoryStream outMemory = new MemoryStream();
            byte[] Buffer = new byte[256];
            long tmp = 0;
            long Source_FileSize = swFileData.Length;
            int intRead;

            DES DesProvide = new DESCryptoServiceProvider();
            CryptoStream Stream_1 = new CryptoStream(outMemory, DesProvide.CreateDecryptor(_deskey, _deskeyIV), CryptoStreamMode.Write);
            while (tmp < Source_FileSize)
            {
                intRead = swFileData.Read(Buffer, 0, 256);
                Stream_1.Write(Buffer, 0, intRead);
                if (intRead == 0)
                {
                    tmp = Source_FileSize;
                }
                else if (intRead < DesProvide.BlockSize)
                {
                    tmp = tmp + intRead;
                }
                else
                {
                    tmp = tmp + (intRead / DesProvide.BlockSize) * DesProvide.BlockSize;
                }
            }

            return outMemory.ToArray();
        }
        #endregion

        private object encryptLicense(object inObj)
        {
            return sixKey_EncryptCode(inObj);
        }

        private object decryptLicense(object inObj)
        {
            return sixKey_DecryptDecode(inObj);
        }

        /// <summary>
        /// Builds the 16-character license code that matches a 32-character serial; for any other
        /// length licenseStr stays null. A non-digit in the serial's last 16 characters makes
        /// Convert.ToInt32 throw FormatException to the caller.
        /// </summary>
        private void setLicense(string strSerial, ref string licenseStr, int intProductCode)
        {
            bool IsBeta = false;

            ASCIIEncoding ascii = new ASCIIEncoding();
            licenseStr = null;
            
            if (strSerial.Length == 32)
            {
                int i;
                byte[] sixKey = new byte[16];
                string strTmp;
                byte[] strLis = new byte[16];
                byte[] strSN = new byte[3];
                byte[] param = new byte[16];
                byte[] byteData = new byte[4];
                
                for (i = 0; i < 3; ++i)
                    strSN[i] = (byte)strSerial[i];
                
                // SN is the sum of the character codes of the first three characters; for a serial
                // starting "DSP" it is 68 + 83 + 80 = 231.
                int SN = (Convert.ToInt32(strSN[0]) + Convert.ToInt32(strSN[1]) +
                            Convert.ToInt32(strSN[2]));

                long byte1, byte2, byte3, byte4, _dat;

                strTmp = strSerial;
                int t = strTmp.IndexOf("-");
                // The two characters after the first dash form the version field; "99" marks a
                // beta serial. In "DSP.05.00.00-01-…" the dash is at index 12, so the field is
                // "01".
                if (strTmp[t + 1] == '9' && strTmp[t + 2] == '9')
                {
                    IsBeta = true;
                }

                for (i = 16; i < strSerial.Length; ++i)
                {
                    sixKey[i - 16] = (byte)strSerial[i];
                }

                // Each group takes four scattered characters of the serial's digit half and reads
                // them as one decimal number. testLicense and SerialKeyManager.CheckLicense use
                // the same positions in the same order.
                byteData[0] = sixKey[2];
                byteData[1] = sixKey[5];
                byteData[2] = sixKey[13];
                byteData[3] = sixKey[11];
                string tmpStr = ascii.GetString(byteData);
                byte2 = Convert.ToInt32(tmpStr);

                byteData[0] = sixKey[0];
                byteData[1] = sixKey[12];
                byteData[2] = sixKey[6];
                byteData[3] = sixKey[9];
                tmpStr = ascii.GetString(byteData);
                byte3 = Convert.ToInt32(tmpStr);

                byteData[0] = sixKey[1];
                byteData[1] = sixKey[4];
                byteData[2] = sixKey[7];
                byteData[3] = sixKey[10];
                tmpStr = ascii.GetString(byteData);
                byte4 = Convert.ToInt32(tmpStr);

                byteData[0] = sixKey[3];
                byteData[1] = sixKey[8];
                byteData[2] = sixKey[14];
                byteData[3] = sixKey[15];
                tmpStr = ascii.GetString(byteData);
                byte1 = Convert.ToInt32(tmpStr);

                // The parity of the group sum only picks the multiplier, 11 or 12. The checks in
                // testLicense and CheckLicense test divisibility by the product code, which either
                // multiple passes. Example: all groups "0000" with SN 231 give 39669 × 11 − 231 =
                // 436128.
                if ((byte1 + byte2 + byte3 + byte4) % 2 == 0)
                    _dat = (long)intProductCode * 11 +
                    ((byte1 + byte2 + byte3 + byte4) - SN);
                else
                    _dat = (long)intProductCode * 12 +
                    ((byte1 + byte2 + byte3 + byte4) - SN);
                tmpStr = _dat.ToString();

                for (i = 0; i < param.Length; ++i)
                    param.SetValue((byte)'0', i);
                // The '0' fill plus a write at offset 16 − length right-aligns the number, so
                // 436128 becomes "0000000000436128".
                ascii.GetBytes(tmpStr, 0, tmpStr.Length, param, param.Length - tmpStr.Length);

                // Scrambles the 16 digits; testLicense undoes this mapping position for position,
                // and SerialKeyManager.keyOrder lists the same mapping.
                strLis[0] = param[14];
                strLis[1] = param[1];
                strLis[2] = param[5];
                strLis[3] = param[9];
                strLis[4] = param[8];
                strLis[5] = param[13];
                strLis[6] = param[11];
                strLis[7] = param[0];
                strLis[8] = param[4];
                strLis[9] = param[10];
                strLis[10] = param[7];
                strLis[11] = param[3];
                strLis[12] = param[12];
                strLis[13] = param[2];
                strLis[14] = param[15];
                strLis[15] = param[6];

                // Turns the digits at positions 3, 8 and 9 into letters in the ranges 'A'–'J',
                // 'F'–'O' and 'Q'–'Z'. For example, '4' at position 3 becomes 52 − 48 + 65 = 69,
                // 'E'. setLicenseVersion accepts exactly these ranges.
                strLis[3] = System.Convert.ToByte(strLis[3] - 48 + 65);
                strLis[8] = System.Convert.ToByte(strLis[8] - 48 + 70);
                strLis[9] = System.Convert.ToByte(strLis[9] - 48 + 81);

                // Beta codes also shift positions 0 and 1 into 'E'–'N' and 'P'–'Y'; testLicense
                // detects beta from these ranges alone, not from the serial.
                if (IsBeta)
                {
                    strLis[0] = System.Convert.ToByte(strLis[0] - 48 + 69);
                    strLis[1] = System.Convert.ToByte(strLis[1] - 48 + 80);
                }

                licenseStr = ascii.GetString(strLis);
            }
        }

        /// <summary>
        /// Sets Status to 1 for a matching code, 2 for a matching beta code and 0 otherwise,
        /// including when the serial is not 32 bytes or the code not 16. Non-digit content throws
        /// FormatException from Convert.ToInt32.
        /// </summary>
        private void testLicense(byte[] sixKey, byte[] licenseKey, int intProductCode, ref short Status)
        {
            bool IsBeta = false;

            ASCIIEncoding ascii = new ASCIIEncoding();

            Status = 0;
            if (sixKey.Length == 32 && licenseKey.Length == 16)
            {
                byte[] param = new byte[16];
                byte[] strDat = new byte[64];
                byte[] strLis = new byte[16];
                byte[] strSN = new byte[3];
                byte[] byteData = new byte[4];
                sixKey.CopyTo(strDat, 0);
                string tmpStr;

                int i;
                for (i = 0; i < 3; ++i)
                    strSN[i] = sixKey[i];

                int SN = (Convert.ToInt32(strSN[0]) + Convert.ToInt32(strSN[1]) +
                            Convert.ToInt32(strSN[2]));
                long byte1, byte2, byte3, byte4;
                long _dat;

                for (i = 16; i < sixKey.Length; ++i)
                {
                    param[i - 16] = sixKey[i];
                }

                // Recomputes the same four digit groups that setLicense used, from the serial's
                // bytes 16–31.
                byteData[0] = param[2];
                byteData[1] = param[5];
                byteData[2] = param[13];
                byteData[3] = param[11];
                tmpStr = ascii.GetString(byteData);
                byte2 = Convert.ToInt32(tmpStr);

                byteData[0] = param[0];
                byteData[1] = param[12];
                byteData[2] = param[6];
                byteData[3] = param[9];
                tmpStr = ascii.GetString(byteData);
                byte3 = Convert.ToInt32(tmpStr);

                byteData[0] = param[1];
                byteData[1] = param[4];
                byteData[2] = param[7];
                byteData[3] = param[10];
                tmpStr = ascii.GetString(byteData);
                byte4 = Convert.ToInt32(tmpStr);

                byteData[0] = param[3];
                byteData[1] = param[8];
                byteData[2] = param[14];
                byteData[3] = param[15];
                tmpStr = ascii.GetString(byteData);
                byte1 = Convert.ToInt32(tmpStr);


                // From here param holds the license code; the group sums above are already taken.
                licenseKey.CopyTo(param, 0);

                if (param[0] - 69 + '0' >= '0' && param[0] - 69 + '0' <= '9' &&
                     param[1] - 80 + '0' >= '0' && param[1] - 80 + '0' <= '9')
                {
                    IsBeta = true;
                    param[0] = System.Convert.ToByte(param[0] - 69 + '0');
                    param[1] = System.Convert.ToByte(param[1] - 80 + '0');
                }
                // Reverses the letter shifts of setLicense, so 'E' at position 3 becomes '4'
                // again.
                param[3] = System.Convert.ToByte(param[3] - 65 + '0');
                param[8] = System.Convert.ToByte(param[8] - 70 + '0');
                param[9] = System.Convert.ToByte(param[9] - 81 + '0');


                // Inverse of the permutation in setLicense, giving back the right-aligned decimal
                // text.
                strLis[14] = param[0];
                strLis[1] = param[1];
                strLis[5] = param[2];
                strLis[9] = param[3];
                strLis[8] = param[4];
                strLis[13] = param[5];
                strLis[11] = param[6];
                strLis[0] = param[7];
                strLis[4] = param[8];
                strLis[10] = param[9];
                strLis[7] = param[10];
                strLis[3] = param[11];
                strLis[12] = param[12];
                strLis[2] = param[13];
                strLis[15] = param[14];
                strLis[6] = param[15];

                tmpStr = ascii.GetString(strLis);
                _dat = Convert.ToInt32(tmpStr);
                // A code built as productCode × 11 or × 12 plus (group sum − SN) leaves an exact
                // multiple of productCode after the subtraction. With the earlier example, 436128
                // − (0 − 231) = 436359 = 39669 × 11.
                if ((_dat - (byte1 + byte2 + byte3 + byte4 - SN)) % intProductCode == 0)
                {
                    if (IsBeta)
                        Status = 2;
                    else
                        Status = 1;
                }
            }
        }

        /// <summary>
        /// True only when the record passes setLicenseVersion, which then reports 207, and the
        /// requested type is RallaTec; null gives false.
        /// </summary>
        private bool checkStringLicense(object objVValue, Type currentType)
        {
            short version = 0;
            if (objVValue == null) return false;
            this.setLicenseVersion((string)objVValue, _intProductCode,ref version);

            if (version == 207 && currentType == typeof(RallaTec))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reports 207 for an accepted record and leaves 252 otherwise, which includes null and any
        /// length other than 32. Version field "07" is accepted at once. Other records must have
        /// their license half (characters 16–31) in the letter ranges that setLicense produces:
        /// positions 0–1 when the field is "99", and positions 3, 8 and 9 unless the field is "01".
        /// </summary>
        private void setLicenseVersion(string strLisStr, int intProductCode, ref short Version)
        {
            char[] strLis;
            int i;
            bool IsBeta=false,IsEmbeded=false;
            Version = 252;
            if (strLisStr == null)
                return;


            if(strLisStr.Length!=32)
                return;
            strLis = strLisStr.ToCharArray();
            i = strLisStr.IndexOf("-");
            if (strLis[i+1] == '9' && strLis[i+2] == '9')
            {
                IsBeta = true;
            }
            // A freshly stamped trial record has field "01" and an all-digit tail, so skipping the
            // letter checks is what lets it pass.
            if (strLis[i+1]=='0' && strLis[i+2]=='1')
            {
                IsEmbeded=true;
            }

            if (strLis[i+1]=='0' && strLis[i+2]=='7')
            {
                Version = 207;
                return;
            }

            string licenseStrForTest = strLisStr.Remove(0, 16);
            if(IsBeta)
            {
                if((licenseStrForTest[0]<'E')||(licenseStrForTest[0]>'N'))
                {
                    return;
                }
                if((licenseStrForTest[1]<'P')||(licenseStrForTest[1]>'Y'))
                {
                    return;
                }
            }
            if(!IsEmbeded)
            {
                if((licenseStrForTest[3]<'A')||(licenseStrForTest[3]>'J'))
                {
                    return;
                } 
                if((licenseStrForTest[8]<'F')||(licenseStrForTest[8]>'O'))
                {
                    return;
                }
                if((licenseStrForTest[9]<'Q')||(licenseStrForTest[9]>'Z'))
                {
                    return;
                }
            }
            
            Version = 207;
        }

        /// <summary>
        /// The version field at characters 13–14 goes into VersionType, and the 16-character tail
        /// is read according to it. For 1 and 7 the tail holds the seconds since 15 March 2000 at
        /// which the record was stamped. For 3, timestamp is left as the caller passed it. A
        /// non-numeric version field throws FormatException, and a string shorter than 32
        /// characters throws from Substring.
        /// </summary>
        private void setLicenseStatus(string strLisStr, int intProductCode,ref short VersionType,ref short timestamp)
        {
            long _dayver;
            long tCurrent;
            DateTime tmpTime = new DateTime(2000,3,15);
            string strVersion = strLisStr.Substring(13, 2);
            string strStamp = strLisStr.Substring(16, 16);

            VersionType = (short)Convert.ToInt32(strVersion);
            if ((VersionType == 1)
                || (VersionType == 7))
            {
                _dayver = Convert.ToInt64(strStamp);
                
                // 10,000,000 ticks are one second, so this is the current time in the same unit as
                // the stamp.
                string sDateCurrent = ((DateTime.Now.Ticks-tmpTime.Ticks)/10000000L).ToString();
                tCurrent = Convert.ToInt64(sDateCurrent);

                if (tCurrent == -1)
                {
                    timestamp = 99;
                    return;
                }

                tCurrent -= _dayver;

                // Whole days since the stamp, truncated toward zero: stamp 864000 and now 950400
                // give 86400 / 86400 = 1. The result is negative if the clock is behind the stamp,
                // which is why GetLicense uses Math.Abs.
                tCurrent /= 86400;

                timestamp = (short)tCurrent;
            }
            else
                if (VersionType != 3)
                {
                        // Any parse failure, non-numeric or out of range, is turned into an
                        // ArgumentException and caught, so such a tail yields 99. A parsed value
                        // is cut down to short by the cast.
                        try
                        {
                            try
                            {
                                timestamp = (short)Convert.ToInt64(strStamp);
                            }
                            catch
                            {
                                throw new ArgumentException();
                            }
                        }
                        catch (ArgumentException)
                        {
                            timestamp = 99;
                        }
                }
        }

        /// <summary>
        /// Shows the license dialog and returns null if it is not closed with OK. If the key
        /// already has a value, it returns that record's 32-character text without writing
        /// anything. Otherwise it stamps a new trial serial, stores it encrypted and returns the
        /// 32-character text, without the random prefix.
        /// </summary>
        private string getSoftwareLicense(RegistryKey key, bool alwaysPromptForLogon,bool CheckPassWord)
        {
            // The assembled serial is "DSP.05.00.00-01-0000000000000000", 32 characters, with
            // version field "01".
            string strLis = "DSP.05.00.00"+"-0";
            string sSpreadVersion = "5.0";
            strLis += Convert.ToString(1);
            
            strLis += "-0000000000000000";

            string sLicense = null;
            short degree = 0;
            byte[] sixKey = new byte[32];
            byte[] licenseStr = new byte[16];
            string sLicenseforRand = null;

            LicenseDialogGC license = new LicenseDialogGC(this.instance);
          
            license.IsBeta(false, null);
            
            license.SetProductText("Welcome to the latest release of Contoso - PowerTools Spread for Windows Forms version " + sSpreadVersion + ".");
            license.Agreed(alwaysPromptForLogon);
            DialogResult rs = license.ShowDialog();

            if (rs != DialogResult.OK)
            {
                license.Dispose();
                return sLicenseforRand;
            }
            license.Dispose();

            object objValue;
            if ((objValue = key.GetValue("")) != null)
            {
                objValue = decryptLicense(objValue);
                
                sLicenseforRand = this.getSoftwareLicense((byte[])objValue);
                return sLicenseforRand;
            }
           
            
            DateTime tmpTime = new DateTime(2000,3,15);
            string sVDate = ((DateTime.Now.Ticks - tmpTime.Ticks) / 10000000L).ToString();
            // Replaces the trailing zeros with the seconds count: a 9-digit count overwrites the
            // last 9 of the 16 zeros, keeping the length at 32.
            strLis = strLis.Remove(strLis.Length - sVDate.Length,sVDate.Length);
            strLis += sVDate;
            // Both calls in GetLicense pass false, so they take the else branch and store the
            // plain trial serial. The true branch swaps the digit tail for a license code that
            // testLicense has accepted.
            if(CheckPassWord)
            {
                setLicense(strLis, ref sLicense,_intProductCode);
                sixKey = Encoding.ASCII.GetBytes(strLis);
                licenseStr = Encoding.ASCII.GetBytes(sLicense);

                testLicense(sixKey, licenseStr, _intProductCode, ref degree);
                if (degree == 1 || degree == 2)
                {
                    strLis = strLis.Remove(16, 16);
                    strLis += sLicense;
                    sLicenseforRand = strLis;
                    // PadLeft adds 8 copies of one random character with a value of 0–254, so the
                    // byte cast below keeps it whole. Record readers skip these 8 bytes.
                    strLis = strLis.PadLeft(strLis.Length + 8, (char)(ushort)(new System.Random().NextDouble() * 255));

                    int asciLenth = strLis.Length;
                    byte[] asciStrField = new byte[asciLenth];
                    for (int i = 0; i < asciLenth; i++)
                    {
                        asciStrField[i] = (byte)strLis[i];
                    }
                    // 40 bytes (8 padding characters and 32 record characters) encrypt to 48, one
                    // of the two lengths GetLicense accepts.
                    asciStrField = (byte[])encryptLicense(asciStrField);

                    key.SetValue("", asciStrField);
                }
            }
            else
            {
                sLicenseforRand = strLis;
                strLis = strLis.PadLeft(strLis.Length + 8, (char)(ushort)(new System.Random().NextDouble() * 255));
                int asciLenth = strLis.Length;
                byte[] asciStrField = new byte[asciLenth];
                for (int i = 0; i < asciLenth; i++)
                {
                    asciStrField[i] = (byte)strLis[i];
                }
                asciStrField = (byte[])encryptLicense(asciStrField);

                key.SetValue("", asciStrField);
            }

            return sLicenseforRand;
        }

        /// <summary>
        /// Gets a license associated with a <see cref="T:System.Type"/>. and returns a <see cref="T:System.ComponentModel.License"/> granting access to an instance of that
        ///     type.
        /// </summary>
        /// <param name="context"><see cref="T:System.ComponentModel.LicenseContext"/> for the request.</param>
        /// <param name="type">Type you want to get a license for.</param>
        /// <param name="instance">Instance of the object you want the license for.</param>
        /// <param name="allowExceptions">true to throw a <see cref="T:System.ComponentModel.LicenseException"/> if the component cannot be granted a
        ///     license; otherwise, false.</param>
        /// <returns>A <see cref="T:System.ComponentModel.License"/> granting access to an instance of the component.</returns>
        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
		{
            // get types
            System.Reflection.Assembly asChart = typeof(RallaTec).Assembly;
            // The public-key comparison below runs only when the two assemblies differ. When they
            // are the same assembly, the request goes through the saved-key and registry checks.
            System.Reflection.Assembly asInstance = instance.GetType().Assembly;

            // check if the requesting assembly is signed with the same key.
            if (!asChart.Equals(asInstance))
            {
                byte[] pkChart = asChart.GetName().GetPublicKey();
                byte[] pkInstance = asInstance.GetName().GetPublicKey();

                if ((pkChart != null) && (pkInstance != null) && (pkChart.Length == pkInstance.Length))
                {
                    bool match = true;
                    for (int i = 0; i < pkChart.Length; i++)
                    {
                        if (pkChart[i] != pkInstance[i])
                        {
                            match = false;
                            break;
                        }
                    }
                    if (match)
                    {
                        // A matching key skips the saved-key check, the registry and every dialog.
                        if (context.UsageMode == LicenseUsageMode.Runtime)
                        {
                            return new ChartRuntimeLicense(type);
                        }
                        else
                        {
                            return new ChartDesigntimeLicense(type);
                        }
                    }
                }
            }

		    License retLicense = null;
			this.instance = instance;

			string AssemblyLicense = null;
            if (context != null)
            {
                // At run time the key saved in the context decides. "Trial Version" grants a
                // license after a warning box, and the full-license string grants one silently.
                // Anything else, including null, throws LicenseException when allowExceptions is
                // true and returns null otherwise. The design-time path below stores these same
                // two strings with SetSavedLicenseKey.
                if (context.UsageMode == LicenseUsageMode.Runtime)
                {
                    string key = context.GetSavedLicenseKey(type,null);
                    if ("Trial Version".Equals(key))
                    {
                        MessageBox.Show("This application was built with an unlicensed FarPoint control. To purchase the product, contact sales at 555-0100.", "SOLDENIX inc.", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        retLicense = new ChartRuntimeLicense(type);
                    }
                    else if ("Copyright (c) 2009 FarPoint".Equals(key))
                    {
                        retLicense = new ChartRuntimeLicense(type);
                    }
                    else
                    {
                        if (allowExceptions)
                        {
                            throw new LicenseException(type);
                        }
                        return null;
                    }
                }

                // Reached only at design time, since every run-time case either sets retLicense or
                // returns.
                if (retLicense == null)
                {
                    // Opens the parent read-only and creates it if it is missing.
                    RegistryKey swkey = Registry.ClassesRoot.OpenSubKey(this.strSubKeyName);
                    if (swkey == null) swkey = Registry.ClassesRoot.CreateSubKey(this.strSubKeyName);
                    if (swkey != null)
                    {
                        bool bolCreatSubKey = false;
                        string[] subKeyName = swkey.GetSubKeyNames();
                        for (int i = 0; i < subKeyName.Length; i++)
                        {
                            if (subKeyName[i] == this.strUserSubKeyName)
                            {
                                RegistryKey delKey = swkey.OpenSubKey(subKeyName[i]);
                                if (delKey == null)
                                {
                                    break;
                                }

                                bolCreatSubKey = true;
                                object objValue;
                                // An empty child key is reopened writable so getSoftwareLicense
                                // can store the first trial record.
                                if ((objValue = delKey.GetValue("")) == null)
                                {
                                    delKey.Close();
                                    delKey = swkey.OpenSubKey(subKeyName[i], true);
                                    AssemblyLicense = getSoftwareLicense(delKey, false,false);
                                }
                                else
                                {
                                    short degree = 0;
                                    short remainDays = 0;
                                    // Only ciphertexts of a 40-byte ASCII record or a 72-byte
                                    // UTF-16 record pass: with 8-byte PKCS7 padding these become
                                    // 48 and 80 bytes.
                                    if((((byte[])objValue).Length!=48)&&(((byte[])objValue).Length!=80))
                                    {
                                        MessageBox.Show("The license for Spread for Windows Forms is invalid or corrupt. Please re-install the product.","Invalid FarPoint License");
                                        delKey.Close();
                                        swkey.Close();
                                        this.instance = null;
                                        return null;
                                    }
                                    
                                    byte[] sixKeyVIA = (byte[])decryptLicense((byte[])objValue);
                                    
                                    string sRandKey= this.getSoftwareLicense(sixKeyVIA);
                                    AssemblyLicense = sRandKey;
                                    // degree receives the record's version field: 3 saves the
                                    // full-license key, 1 and 7 show the trial dialog, and any
                                    // other value shows the expired message and returns null.
                                    // remainDays is filled only for 1 and 7.
                                    setLicenseStatus(sRandKey, _intProductCode,ref degree,ref remainDays);
                                    if(degree==3)
                                    {
                                        context.SetSavedLicenseKey(type , "Copyright (c) 2009 FarPoint");
                                    }
                                    else if(degree==1
                                        ||degree==7)
                                    {
                                        LicenseDialogGC license = new LicenseDialogGC(this.instance);

                                        string sSpreadVersion = "5.0";
                                        // Past 30 days (field 1) or 90 days (field 7),
                                        // AllowPurchase is called on the dialog before it is
                                        // shown.
                                        if ((degree == 1 && Math.Abs(remainDays) > 30 ) || (degree == 7 && Math.Abs(remainDays) > 90))
                                            license.AllowPurchase();

                                        string strRemainDay=null;
                                        // Days left is 30 minus the elapsed days: 28 days used
                                        // gives 2, which is below 4 and adds the extension text.
                                        // The figure goes negative once more than 30 days have
                                        // passed.
                                        if ((30 - Math.Abs(remainDays)) < 4)
                                        {
                                            strRemainDay = "30 day Trial - Limited Support (" + (30 - Math.Abs(remainDays)).ToString() + " days remain.) To extend your trial version, contact sales at 555-0100.";
                                        }
                                        else
                                        {
                                            strRemainDay = "30 day Trial - Limited Support (" + (30 - Math.Abs(remainDays)).ToString() + " days remain)";
                                        }
                                        license.IsBeta(degree == 7, 
                                                      (degree==7)? null : strRemainDay );
                                        license.SetProductText("Welcome to the latest release of SOLDENIX inc. \"Spread for Windows Forms\" version " + sSpreadVersion + ".");
                                        license.Agreed(true);
                                        DialogResult rs = license.ShowDialog();
                                        // Closing the dialog without OK ends the request with
                                        // null, and no saved key is set.
                                        if (rs != DialogResult.OK)
                                        {
                                            license.Dispose();
                                            delKey.Close();
                                            swkey.Close();
                                            this.instance = null;
                                            return null;
                                        }
                                        license.Dispose();
                                        context.SetSavedLicenseKey(type , "Trial Version");
                                    }
                                    else if (degree != 3)
                                    {
                                        MessageBox.Show("The license for this control has expired. To extend your trial version, contact sales at 555-0100.", "Expired FarPoint License");

                                        delKey.Close();
                                        swkey.Close();
                                        this.instance = null;
                                        return null;
                                    }
                                }
                                delKey.Close();
                                break;
                            }
                        }
                        // The child key was not found, so the parent is reopened writable, the
                        // child is created and the first trial record is written.
                        if (!bolCreatSubKey)
                        {
                            swkey.Close();
                            swkey = Registry.ClassesRoot.OpenSubKey(this.strSubKeyName, true);
                            RegistryKey softwareKey = swkey.CreateSubKey(this.strUserSubKeyName);
                            softwareKey = swkey.OpenSubKey(this.strUserSubKeyName, true);
                            if (softwareKey != null)
                            {
                                AssemblyLicense = getSoftwareLicense(softwareKey, false, false);
                                softwareKey.Close();
                            }
                        }
                        // A design-time license is returned only when the record read or written
                        // above passes checkStringLicense. Otherwise the method returns null at
                        // design time, even if allowExceptions is true.
                        if (checkStringLicense(AssemblyLicense, type))
                            retLicense = new ChartDesigntimeLicense(type);
                        swkey.Close();
                    }
                }
            }
			// Clears the requesting instance on the normal exit, as the early returns above also
			// do.
			this.instance = null;
			return retLicense;
		}
        
        /// <summary>
        /// Extracts the 32-character record that follows the 8-byte random prefix. A 72-byte array
        /// is read as UTF-16 (36 characters, skipping 4), and any other array as ASCII, skipping 8
        /// characters. Arrays shorter than 40 bytes make Substring throw; null gives null.
        /// </summary>
        private string getSoftwareLicense(byte[] sixKey)
        {
            if (sixKey == null)
            {
                return null;
            }
            if (sixKey.Length == 72)
            {
                return UnicodeEncoding.Unicode.GetString(sixKey).Substring(4, 32);
            }
            else
                return ASCIIEncoding.ASCII.GetString(sixKey).Substring(8, 32);
        }
	}
}
