/*
 * Parse reads the EncryptionInfo stream first and sets standard, which decides which methods the
 * caller goes on to use. For standard encryption, GenerateStandardEncryptionKey derives
 * standardKey and checks the password against it, and StandardDecrypt then uses that key on the
 * whole package. For agile encryption, ValidatePassword reads Key, so Key must already hold the
 * hash from GenerateEncryptionKey. BiffInitDecrypt then turns the encrypted key from rc4EncKey
 * into packageKey, which BiffDecryptStream needs. Writing calls DataSpacesXmlDataEncryptorInfo
 * first, and DataSpacesXmlDataEncryptor then uses the key it derived, so both must run in that
 * order on one instance.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;

namespace FarPoint.Excel
{
    /// <summary>
    /// Decrypts and encrypts the EncryptedPackage stream of a password-protected Open XML file:
    /// standard encryption (AES in ECB mode, SHA-1 key) is read and written, agile encryption (AES
    /// in CBC mode with a salted, spun hash, described by the XML EncryptionInfo) is read.
    /// </summary>
    internal class EncryptionProcessor
    {
        /// <summary>
        /// Each read of up to this many bytes is decrypted as one segment, with its own IV from
        /// SegmentIV.
        /// </summary>
        private const int SegmentLength = 4096;
        /// <summary>
        /// The number of extra SHA-1 rounds DeriveStandardKey applies to the salted password hash.
        /// </summary>
        private const int StandardSpinCount = 50000;

        /// <summary>
        /// BlockKey appends one of these three blocks to the password hash, so the verifier input,
        /// the verifier hash and the package key are each decrypted with a different key from one
        /// password.
        /// </summary>
        private static readonly byte[] VerifierInputBlock = { 0xFE, 0xA7, 0xD2, 0x76, 0x3B, 0x4B, 0x9E, 0x79 };
        private static readonly byte[] VerifierValueBlock = { 0xD7, 0xAA, 0x0F, 0x6D, 0x30, 0x61, 0x34, 0x4E };
        private static readonly byte[] KeyValueBlock = { 0x14, 0x6E, 0x0B, 0xE7, 0xAB, 0xAC, 0xD0, 0xD6 };

        /// <summary>
        /// The deserialized agile descriptor. It stays null until Parse reads a version 4.4 stream,
        /// and every agile method reads its key data or key encryptor from it.
        /// </summary>
        private CT_Encryption agile;

        // Standard encryption header and verifier.
        private int standardKeyBits;
        /// <summary>
        /// Read by Parse or drawn at random by DataSpacesXmlDataEncryptorInfo; it comes first in
        /// the bytes DeriveStandardKey hashes.
        /// </summary>
        private byte[] standardSalt;
        /// <summary>
        /// The encrypted verifier: one 16-byte AES block.
        /// </summary>
        private byte[] standardVerifier;
        /// <summary>
        /// The encrypted SHA-1 of the verifier: 32 bytes, two AES blocks, of which only the first
        /// 20 are compared.
        /// </summary>
        private byte[] standardVerifierHash;
        /// <summary>
        /// Set by DeriveStandardKey to standardKeyBits / 8 bytes and used both to decrypt and to
        /// encrypt.
        /// </summary>
        private byte[] standardKey;

        /// <summary>The package key once the password has been checked.</summary>
        private byte[] packageKey;

        /// <summary>True for standard encryption, false for agile encryption.</summary>
        internal bool standard;

        /// <summary>The hash of the password, spun as the key encryptor says.</summary>
        internal byte[] Key { get; set; }

        /// <summary>The package key as the password key encryptor stores it, encrypted.</summary>
        internal byte[] rc4EncKey
        {
            // Null when Parse found no agile descriptor or no key encryptor with password data.
            get { return PasswordEncryptor == null ? null : PasswordEncryptor.EncryptedKeyValue; }
        }

        private CT_PasswordKeyEncryptor PasswordEncryptor
        {
            get
            {
                if (agile == null || agile.KeyEncryptors == null)
                    return null;
                // The first key encryptor that carries password data is used, and entries without
                // it are skipped.
                foreach (CT_KeyEncryptor encryptor in agile.KeyEncryptors)
                {
                    if (encryptor != null && encryptor.Any != null)
                        return encryptor.Any;
                }
                return null;
            }
        }

        /// <summary>Reads an EncryptionInfo stream; false when it is neither standard nor agile.</summary>
        internal bool Parse(Stream encryptionInfo)
        {
            // A null stream is reported as unknown instead of throwing.
            if (encryptionInfo == null)
                return false;
            encryptionInfo.Seek(0, SeekOrigin.Begin);
            BinaryReader reader = new BinaryReader(encryptionInfo);
            ushort major = reader.ReadUInt16();
            ushort minor = reader.ReadUInt16();
            uint flags = reader.ReadUInt32();
            // Version 4.4 is agile. Its XML follows the eight bytes of version and flags, and the
            // serializer reads it from the stream's current position.
            if (major == 4 && minor == 4)
            {
                standard = false;
                XmlSerializer serializer = new XmlSerializer(typeof(CT_Encryption));
                agile = serializer.Deserialize(encryptionInfo) as CT_Encryption;
                // Success needs both the key data and a password key encryptor, because the agile
                // methods read both.
                return agile != null && agile.KeyData != null && PasswordEncryptor != null;
            }
            // Versions 3.2 and 4.2 with flag bit 0x20 set are read as standard; any other
            // combination returns false.
            if ((major == 3 || major == 4) && minor == 2 && (flags & 0x20) != 0)
            {
                standard = true;
                uint headerSize = reader.ReadUInt32();
                byte[] header = reader.ReadBytes((int)headerSize);
                // Header: flags, size extra, algorithm id, hash algorithm id, key size in bits, ...
                standardKeyBits = BitConverter.ToInt32(header, 16);
                // A zero key size is taken as 128 bits, which gives a 16-byte key.
                if (standardKeyBits == 0)
                    standardKeyBits = 128;
                uint saltSize = reader.ReadUInt32();
                standardSalt = reader.ReadBytes((int)saltSize);
                // The four bytes after the verifier hold the hash size, which is skipped because
                // 32 bytes are read in any case.
                standardVerifier = reader.ReadBytes(16);
                reader.ReadUInt32();
                standardVerifierHash = reader.ReadBytes(32);
                return true;
            }
            return false;
        }

        #region Standard encryption

        /// <summary>Derives the key of standard encryption and checks the password with it.</summary>
        internal bool GenerateStandardEncryptionKey(string password)
        {
            // standardKey stays set after this call even when the check fails, and StandardDecrypt
            // uses it as it is.
            DeriveStandardKey(password);
            using (SHA1 sha = SHA1.Create())
            {
                byte[] verifier = AesEcb(standardKey, standardVerifier, false);
                byte[] verifierHash = AesEcb(standardKey, standardVerifierHash, false);
                // The 20-byte SHA-1 of the decrypted verifier is compared with the first 20
                // decrypted hash bytes; the remaining 12 bytes are not checked.
                byte[] expected = sha.ComputeHash(verifier);
                for (int i = 0; i < expected.Length; i++)
                {
                    if (expected[i] != verifierHash[i])
                        return false;
                }
                return true;
            }
        }

        /// <summary>The AES key of standard encryption: the salted password hash, spun and derived.</summary>
        private void DeriveStandardKey(string password)
        {
            using (SHA1 sha = SHA1.Create())
            {
                // The first hash covers the salt followed by the UTF-16LE bytes of the password.
                byte[] hash = sha.ComputeHash(Concat(standardSalt, Encoding.Unicode.GetBytes(password)));
                for (int i = 0; i < StandardSpinCount; i++)
                    hash = sha.ComputeHash(Concat(BitConverter.GetBytes(i), hash));
                hash = sha.ComputeHash(Concat(hash, BitConverter.GetBytes(0)));
                // The 20-byte hash is XORed into two 64-byte buffers of 0x36 and 0x5C; bytes 20 to
                // 63 keep the bare constant.
                byte[] x1 = new byte[64], x2 = new byte[64];
                for (int i = 0; i < 64; i++)
                {
                    x1[i] = (byte)(0x36 ^ (i < hash.Length ? hash[i] : 0));
                    x2[i] = (byte)(0x5C ^ (i < hash.Length ? hash[i] : 0));
                }
                // The two SHA-1 values give 40 bytes, and the key takes the first keyBits / 8 of
                // them: 16 bytes for 128 bits.
                byte[] derived = Concat(sha.ComputeHash(x1), sha.ComputeHash(x2));
                standardKey = new byte[standardKeyBits / 8];
                Array.Copy(derived, standardKey, standardKey.Length);
            }
        }

        /// <summary>Decrypts an EncryptedPackage stream of standard encryption.</summary>
        internal bool StandardDecrypt(Stream encryptedPackage, out Stream outStream)
        {
            outStream = null;
            encryptedPackage.Seek(0, SeekOrigin.Begin);
            BinaryReader reader = new BinaryReader(encryptedPackage);
            // The first eight bytes hold the plain package size; the ciphertext after them can be
            // longer because it is whole blocks.
            long size = reader.ReadInt64();
            byte[] data = reader.ReadBytes((int)(encryptedPackage.Length - 8));
            // Trailing bytes that do not fill a 16-byte block are dropped, since unpadded AES
            // accepts only whole blocks: 1000 bytes give 992.
            int length = data.Length - data.Length % 16;
            byte[] plain = AesEcb(standardKey, Slice(data, 0, length), false);
            // The output is cut to the stored size. The password is not checked here;
            // GenerateStandardEncryptionKey does that.
            outStream = new MemoryStream(plain, 0, (int)Math.Min(size, plain.Length));
            return true;
        }

        #endregion

        #region Agile encryption

        /// <summary>The password hashed with the key encryptor's salt, spun its spin count times.</summary>
        internal byte[] GenerateEncryptionKey(string password)
        {
            CT_PasswordKeyEncryptor encryptor = PasswordEncryptor;
            using (HashAlgorithm hash = CreateHash(encryptor.HashAlgorithm))
            {
                // The password key encryptor's salt comes before the UTF-16LE password, and the
                // hash algorithm is the one the encryptor names.
                byte[] h = hash.ComputeHash(Concat(encryptor.SaltValue, Encoding.Unicode.GetBytes(password)));
                // Like the standard derivation, each spin hashes the four-byte counter before the
                // previous hash, but with the encryptor's own count and hash.
                for (uint i = 0; i < encryptor.SpinCount; i++)
                    h = hash.ComputeHash(Concat(BitConverter.GetBytes(i), h));
                return h;
            }
        }

        /// <summary>Decrypts the package key with the password hash.</summary>
        internal void BiffInitDecrypt(byte[] encryptedKeyValue, byte[] passwordHash)
        {
            CT_PasswordKeyEncryptor encryptor = PasswordEncryptor;
            byte[] key = BlockKey(passwordHash, KeyValueBlock, encryptor);
            // The IV is the encryptor's salt fitted to its block size.
            byte[] decrypted = AesCbc(key, Fit(encryptor.SaltValue, (int)encryptor.BlockSize, 0x36), encryptedKeyValue, false);
            // The decrypted whole blocks are cut, or padded with 0x36, to the key size in KeyData:
            // 32 bytes for 256 bits.
            packageKey = Fit(decrypted, (int)agile.KeyData.KeyBits / 8, 0x36);
        }

        /// <summary>Checks the password: the decrypted verifier must hash to the decrypted verifier hash.</summary>
        internal bool ValidatePassword()
        {
            CT_PasswordKeyEncryptor encryptor = PasswordEncryptor;
            // Both verifier parts share this IV but are decrypted with different block keys.
            byte[] iv = Fit(encryptor.SaltValue, (int)encryptor.BlockSize, 0x36);
            byte[] input = AesCbc(BlockKey(Key, VerifierInputBlock, encryptor), iv, encryptor.EncryptedVerifierHashInput, false);
            byte[] value = AesCbc(BlockKey(Key, VerifierValueBlock, encryptor), iv, encryptor.EncryptedVerifierHashValue, false);
            using (HashAlgorithm hash = CreateHash(encryptor.HashAlgorithm))
            {
                // The decrypted input is cut to the salt size before hashing. Only as many bytes
                // of the value as the hash has are compared (20 of 32 for SHA-1), and a shorter
                // value fails.
                byte[] expected = hash.ComputeHash(Fit(input, (int)encryptor.SaltSize, 0));
                for (int i = 0; i < expected.Length; i++)
                {
                    if (i >= value.Length || expected[i] != value[i])
                        return false;
                }
            }
            return true;
        }

        /// <summary>Decrypts an EncryptedPackage stream of agile encryption, segment by segment.</summary>
        internal bool BiffDecryptStream(Stream encryptedPackage, out Stream outStream)
        {
            outStream = null;
            // packageKey comes only from BiffInitDecrypt; until it is set, nothing is decrypted
            // and false is returned.
            if (packageKey == null)
                return false;
            encryptedPackage.Seek(0, SeekOrigin.Begin);
            BinaryReader reader = new BinaryReader(encryptedPackage);
            long size = reader.ReadInt64();
            MemoryStream result = new MemoryStream();
            byte[] segment = new byte[SegmentLength];
            uint index = 0;
            int read;
            while ((read = reader.Read(segment, 0, SegmentLength)) > 0)
            {
                // A segment is cut to whole cipher blocks: a last read of 1000 bytes with 16-byte
                // blocks decrypts 992.
                int length = read - read % (int)agile.KeyData.BlockSize;
                // The index starts at 0 and goes up by one per segment, so each segment gets its
                // own IV.
                byte[] plain = AesCbc(packageKey, SegmentIV(index), Slice(segment, 0, length), false);
                result.Write(plain, 0, plain.Length);
                index++;
            }
            // This only ever shortens the stream, down to the stored plain size.
            result.SetLength(Math.Min(size, result.Length));
            result.Seek(0, SeekOrigin.Begin);
            outStream = result;
            return true;
        }

        /// <summary>
        /// Builds a standard EncryptionInfo stream for a password (AES-128, SHA-1 key, version
        /// 4.2), small enough for the fixed 256-byte slot the package writer gives it, and keeps
        /// the key for DataSpacesXmlDataEncryptor.
        /// </summary>
        internal MemoryStream DataSpacesXmlDataEncryptorInfo(string password)
        {
            standard = true;
            standardKeyBits = 128;
            // A new salt and verifier are drawn on each call, so the key changes every time and
            // must be used by DataSpacesXmlDataEncryptor on this same instance.
            standardSalt = Random(16);
            byte[] verifier = Random(16);
            byte[] verifierHash;
            using (SHA1 sha = SHA1.Create())
                verifierHash = sha.ComputeHash(verifier);
            DeriveStandardKey(password);
            standardVerifier = AesEcb(standardKey, verifier, true);
            // The 20-byte SHA-1 is zero-padded to 32 bytes, two AES blocks, which is the length
            // Parse reads back.
            standardVerifierHash = AesEcb(standardKey, Fit(verifierHash, 32, 0), true);

            // The name is written in UTF-16LE with a terminating null character, and its byte
            // length counts toward the header size.
            byte[] provider = Encoding.Unicode.GetBytes("Microsoft Enhanced RSA and AES Cryptographic Provider\0");
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            // Version 4.2 and flags 0x24, which have bit 0x20 set, so Parse reads the stream back
            // as standard.
            writer.Write((ushort)4);
            writer.Write((ushort)2);
            writer.Write((uint)0x24);
            // The header size is the eight four-byte fields written next (32 bytes) plus the
            // provider name.
            writer.Write((uint)(32 + provider.Length));
            writer.Write((uint)0x24);
            writer.Write((uint)0);
            writer.Write((uint)0x660E);
            writer.Write((uint)0x8004);
            // Parse reads this field back from offset 16 of the header.
            writer.Write((uint)standardKeyBits);
            writer.Write((uint)0x18);
            writer.Write((uint)0);
            writer.Write((uint)0);
            writer.Write(provider);
            writer.Write((uint)standardSalt.Length);
            writer.Write(standardSalt);
            writer.Write(standardVerifier);
            // The size written is 20, the SHA-1 length, though 32 encrypted bytes follow; Parse
            // skips this field.
            writer.Write((uint)verifierHash.Length);
            writer.Write(standardVerifierHash);
            writer.Flush();
            stream.Seek(0, SeekOrigin.Begin);
            return stream;
        }

        /// <summary>
        /// Encrypts a package with the key of the last DataSpacesXmlDataEncryptorInfo: the length
        /// as eight bytes, then the package in AES blocks.
        /// </summary>
        internal MemoryStream DataSpacesXmlDataEncryptor(Stream package)
        {
            // Returns null until a standard key has been derived, or when there is no package.
            if (standardKey == null || package == null)
                return null;
            package.Seek(0, SeekOrigin.Begin);
            MemoryStream plain = new MemoryStream();
            package.CopyTo(plain);
            byte[] data = plain.ToArray();
            MemoryStream result = new MemoryStream();
            // The plain length goes first, as eight bytes, so that a reader can drop the padding.
            result.Write(BitConverter.GetBytes((long)data.Length), 0, 8);
            // The data is zero-padded to whole 16-byte blocks: 1000 bytes become 1008.
            byte[] encrypted = AesEcb(standardKey, Fit(data, (data.Length + 15) / 16 * 16, 0), true);
            result.Write(encrypted, 0, encrypted.Length);
            result.Seek(0, SeekOrigin.Begin);
            return result;
        }

        /// <summary>
        /// The hash of the KeyData salt followed by the segment index as four bytes, fitted to the
        /// block size with 0x36.
        /// </summary>
        private byte[] SegmentIV(uint index)
        {
            using (HashAlgorithm hash = CreateHash(agile.KeyData.HashAlgorithm))
                return Fit(hash.ComputeHash(Concat(agile.KeyData.SaltValue, BitConverter.GetBytes(index))), (int)agile.KeyData.BlockSize, 0x36);
        }

        /// <summary>
        /// The hash of the password hash followed by the block, fitted with 0x36 to the key size: a
        /// 20-byte SHA-1 gives 16 bytes for 128 bits, or 20 bytes plus 12 of 0x36 for 256 bits.
        /// </summary>
        private static byte[] BlockKey(byte[] passwordHash, byte[] block, CT_PasswordKeyEncryptor encryptor)
        {
            using (HashAlgorithm hash = CreateHash(encryptor.HashAlgorithm))
                return Fit(hash.ComputeHash(Concat(passwordHash, block)), (int)encryptor.KeyBits / 8, 0x36);
        }

        #endregion

        #region Primitives

        private static HashAlgorithm CreateHash(string name)
        {
            // Names match without regard to case; null and any name not listed give SHA-1.
            switch ((name ?? "SHA1").ToUpperInvariant())
            {
                case "SHA512": return SHA512.Create();
                case "SHA384": return SHA384.Create();
                case "SHA256": return SHA256.Create();
                case "MD5": return MD5.Create();
                default: return SHA1.Create();
            }
        }

        /// <summary>
        /// There is no padding, so data must be whole 16-byte blocks.
        /// </summary>
        private static byte[] AesEcb(byte[] key, byte[] data, bool encrypt)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Mode = CipherMode.ECB;
                aes.Padding = PaddingMode.None;
                aes.Key = key;
                using (ICryptoTransform transform = encrypt ? aes.CreateEncryptor() : aes.CreateDecryptor())
                    return transform.TransformFinalBlock(data, 0, data.Length);
            }
        }

        private static byte[] AesCbc(byte[] key, byte[] iv, byte[] data, bool encrypt)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.None;
                aes.Key = key;
                aes.IV = iv;
                // Only encryption zero-pads a short last block; input to be decrypted is used as
                // it is and must already be whole blocks.
                if (encrypt && data.Length % 16 != 0)
                    data = Fit(data, (data.Length + 15) / 16 * 16, 0);
                using (ICryptoTransform transform = encrypt ? aes.CreateEncryptor() : aes.CreateDecryptor())
                    return transform.TransformFinalBlock(data, 0, data.Length);
            }
        }

        /// <summary>The bytes cut to length, or padded to it with the pad byte.</summary>
        private static byte[] Fit(byte[] data, int length, byte pad)
        {
            // For example, fitting a 20-byte hash to 32 with 0x36 adds 12 bytes of 0x36, and
            // fitting it to 16 keeps the first 16 bytes.
            byte[] result = new byte[length];
            int n = Math.Min(length, data.Length);
            Array.Copy(data, result, n);
            for (int i = n; i < length; i++)
                result[i] = pad;
            return result;
        }

        private static byte[] Concat(byte[] a, byte[] b)
        {
            byte[] result = new byte[a.Length + b.Length];
            Buffer.BlockCopy(a, 0, result, 0, a.Length);
            Buffer.BlockCopy(b, 0, result, a.Length, b.Length);
            return result;
        }

        private static byte[] Slice(byte[] data, int offset, int length)
        {
            byte[] result = new byte[length];
            Array.Copy(data, offset, result, 0, length);
            return result;
        }

        private static byte[] Random(int length)
        {
            byte[] result = new byte[length];
            // Drawn from the platform's cryptographic random generator.
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
                rng.GetBytes(result);
            return result;
        }

        #endregion
    }
}
