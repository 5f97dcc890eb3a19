using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace SolveDex
{
    public sealed class Class_3DES
    {
        TripleDESCryptoServiceProvider TripleDes;

        /// <summary>
        /// Returns the SHA-1 hash (20 bytes) of the UTF-16 key, cut or zero-padded to length bytes.
        /// For 24 bytes the last 4 are zero; for 8 bytes only the first 8 hash bytes are kept.
        /// </summary>
        private byte[] TruncateHash(string key, int length)
        {
            //입력 예 "aaa", 8
            byte[] varBytes;
            SHA1CryptoServiceProvider Sha1 = new SHA1CryptoServiceProvider();

            varBytes = System.Text.Encoding.Unicode.GetBytes(key);
            varBytes = Sha1.ComputeHash(varBytes);
            varBytes = (byte[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(varBytes, new byte[length]);

            return varBytes;
        }

        public Class_3DES(string key)
        {
            TripleDes = new TripleDESCryptoServiceProvider();

            // KeySize is in bits, so the default 192 gives a 24-byte key.
            TripleDes.Key = TruncateHash(key, TripleDes.KeySize / 8);
            TripleDes.IV = TruncateHash("", TripleDes.BlockSize / 8);
        }

        public string EncryptData(string plaintext)
        {
            //입력 예 "aaa"

            // Convert the plaintext string to a byte array.
            byte[] plaintextBytes = System.Text.Encoding.Unicode.GetBytes(plaintext);

            // Create the stream.
            MemoryStream ms;
            ms = new MemoryStream();
            // Create the encoder to write to the stream.
            CryptoStream encStream = new CryptoStream(ms, TripleDes.CreateEncryptor(),
                                                      CryptoStreamMode.Write);

            // Use the crypto stream to write the byte array to the stream.
            encStream.Write(plaintextBytes, 0, plaintextBytes.Length);
            // This writes the padded final block, and ms lacks the last block without it. "aaa" is
            // 6 UTF-16 bytes, padded to 8, which gives 12 Base64 characters.
            encStream.FlushFinalBlock();

            // Convert the encrypted stream to a printable string.
            return Convert.ToBase64String(ms.ToArray());
        }

        public string DecryptData(string encryptedtext)
        {
            //출력 예 "aaa"

            // Convert the encrypted text string to a byte array.
            byte[] encryptedBytes = Convert.FromBase64String(encryptedtext);

            // Create the stream.
            MemoryStream ms;
            ms = new MemoryStream();
            // Create the decoder to write to the stream.
            CryptoStream decStream = new CryptoStream(ms, TripleDes.CreateDecryptor(),
                                                      CryptoStreamMode.Write);

            // Use the crypto stream to write the byte array to the stream.
            decStream.Write(encryptedBytes, 0, encryptedBytes.Length);
            // This checks and strips the padding. A wrong key or damaged data throws here, while
            // bad Base64 throws earlier.
            decStream.FlushFinalBlock();

            // Convert the plaintext stream to a string.
            return System.Text.Encoding.Unicode.GetString(ms.ToArray());
        }
    }
}
