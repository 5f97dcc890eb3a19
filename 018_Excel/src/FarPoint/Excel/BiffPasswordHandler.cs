/*
 * Implements RC4 encryption with MD5-derived keys for BIFF workbook streams. SetPassword creates a
 * random salt and verifier, or ReadEncryptionInfo loads them from a FILEPASS record.
 * VerifyPassword then checks the current key against them. DecryptWorkbook runs RC4 over the whole
 * stream in 1024-byte blocks, re-keying each block from its block number. ConvertStream then
 * rebuilds a record stream by taking headers and some record bodies from the original and the
 * other bodies from that processed copy. The RC4 state, key and salt are shared fields, so SetKey
 * must run before ProcessBlock, and the salt must be set before keys are derived.
 */
using System.IO;
using System.Security.Cryptography;


namespace FarPoint.Excel
{
    internal class BiffPasswordHandler
    {
        //RC4 state buffer
        byte[] rc4State = new byte[256];

        //rc4 state
        int rc4I;
        /// <summary>
        /// The RC4 indices persist across ProcessBlock calls, so consecutive calls continue one
        /// keystream until SetKey resets them.
        /// </summary>
        int rc4J;

        //RC4 encryption header variables
        byte[] salt = new byte[16];//salt
        byte[] encryptedVerifier = new byte[16];//EncrypedVerifier
        byte[] encryptedVerifierHash = new byte[16];//EncryptedVerifierHash

        //calculated based on password
        byte[] key;
        /// <summary>
        /// Each 1024-byte block of the workbook stream gets its own key derived from its block
        /// number.
        /// </summary>
        const int BufferSize = 1024;                        //buffer size for encrypting
        /// <summary>
        /// Holds one record header plus its body during ConvertStream; a longer record makes Read
        /// throw, and the catch then returns null.
        /// </summary>
        const int RecordBufferSize = 51200;
        ISupportedProduct product;
        public byte[] Key
        {
            get
            {
                return key;
            }
            set
            {
                if (key != value)
                {
                    key = value;
                }
            }
        }

        public byte[] Salt
        {
            get
            {
                return salt;
            }
            set
            {
                if (salt != value)
                {
                    salt = value;
                }
            }
        }

        public byte[] EncryptedVerifier
        {
            get
            {
                return encryptedVerifier;
            }
            set
            {
                if (encryptedVerifier != value)
                {
                    encryptedVerifier = value;
                }
            }
        }

        public byte[] VerifierHash
        {
            get
            {
                return encryptedVerifierHash;
            }
            set
            {
                if (encryptedVerifierHash != value)
                {
                    encryptedVerifierHash = value;
                }
            }
        }

        public BiffPasswordHandler(ISupportedProduct product)
        {
            this.product = product;
        }

        //initialize rc4 state buffer.
        public void SetKey(byte[] key)
        {
            // Standard RC4 key scheduling: the state starts as the identity permutation and is
            // shuffled by cycling through the key bytes. A null key returns early and leaves the
            // previous state and indices untouched.
            int klen;
            int j;

            if (key == null) return;

            rc4I = 0;
            rc4J = 0;

            for (int i = 0; i < 256; i++)
            {
                rc4State[i] = (byte)i;
            }

            klen = key.Length;

            int keyIndex = 0;
            j = 0;
            byte t = 0;
            for (int i = 0; i < 256; i++)
            {
                j = (byte)(key[keyIndex] + rc4State[i] + j);
                t = rc4State[i];
                rc4State[i] = rc4State[j];
                rc4State[j] = t;
                keyIndex = (byte)((keyIndex + 1) % klen);
            }
        }


        //encrypt/decrypt a block using RC4
        byte[] ProcessBlock(byte[] src)
        {
            // RC4 keystream generation XORed with the input. Decrypting and encrypting are the
            // same operation. The sign extension of t3 only touches the high byte of xorbyte, and
            // the cast back to byte drops it.
            if (src == null || src.Length == 0) return null;

            int i = rc4I;
            int j = rc4J;

            byte[] dest = new byte[src.Length];

            for (int nDataPos = 0; nDataPos < src.Length; ++nDataPos)
            {
                short xorbyte = src[nDataPos];

                int x;
                byte t1, t2;
                sbyte t3;

                i = (byte)(i + 1);
                x = i;
                t1 = (byte)(rc4State[i] + j);
                j = t1;

                byte tmp = rc4State[x];
                rc4State[x] = rc4State[j];
                rc4State[j] = tmp;

                t2 = (byte)(rc4State[x] + rc4State[j]);
                t3 = (sbyte)(rc4State[t2]);
                xorbyte ^= t3;

                dest[nDataPos] = (byte)xorbyte;
            }
            rc4I = i;
            rc4J = j;
            return dest;

        }
        /// <summary>
        /// Takes the MD5 of the UTF-16LE password and keeps its first 5 bytes plus the 16-byte
        /// salt. Those 21 bytes are repeated 16 times into 336 bytes and hashed. The first 5 bytes
        /// of that hash plus the block number as 4 bytes are hashed again into a 16-byte key. A
        /// null or empty password yields null, which SetKey ignores.
        /// </summary>
        public byte[] DeriveBlockKey(string password, int blockNumber)
        {

            if (password == null || password.Length == 0) return null;

            //create working buffer
            byte[] wb = System.Text.Encoding.Unicode.GetBytes(password);

            //get hash of password
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            byte[] hpwd = md5.ComputeHash(wb);

            //create working buffer
            byte[] a = new byte[21];
            System.Array.Copy(hpwd, 0, a, 0, 5);
            System.Array.Copy(salt, 0, a, 5, salt.Length);

            byte[] b = new byte[336];
            for (int i = 0; i < 16; i++)
                a.CopyTo(b, a.Length * i);

            byte[] c;

            //calculate hash1
            b = md5.ComputeHash(b);

            //create working buffer
            c = new byte[9];
            System.Array.Copy(b, c, 5);
            // BitConverter uses host byte order, so block 1 becomes 01 00 00 00 on a little-endian
            // machine.
            System.Array.Copy(System.BitConverter.GetBytes(blockNumber), 0, c, 5, 4);

            //calculate hash2
            c = md5.ComputeHash(c);

            return c;
        }

        /// <summary>
        /// Uses whatever the key field currently holds, so Key or SetPassword must set it first.
        /// </summary>
        public bool VerifyPassword()
        {
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();

            //initialize rc4 keyblock
            SetKey(key);

            //decrypt
            byte[] ev = ProcessBlock(encryptedVerifier);
            // The hash is decrypted with the keystream continuing after the verifier, the same
            // order SetPassword used to encrypt them.
            byte[] evh = ProcessBlock(encryptedVerifierHash);

            //calculate md5 of evh
            ev = md5.ComputeHash(ev);

            //verify resulting hash
            for (int i = 0; i < ev.Length; i++)
            {
                if (ev[i] != evh[i]) return false;
            }

            return true;
        }

        public bool SetPassword(string password, int blockNumber)
        {
            // Passwords longer than 255 characters are refused. The random salt is stored before
            // the key is derived because DeriveBlockKey reads the salt field.
            if (password == null || (password != null && password.Length > 255)) return false;

            byte[] salt = new byte[16];
            byte[] evBuffer = new byte[16];
            byte[] evhBuffer = new byte[16];

            using (RandomNumberGenerator rnd = RandomNumberGenerator.Create())
            {
                rnd.GetBytes(salt);
                rnd.GetBytes(evBuffer);
            }

            this.salt = salt;

            key = DeriveBlockKey(password, blockNumber);

            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            evhBuffer = md5.ComputeHash(evBuffer);

            SetKey(key);

            encryptedVerifier = ProcessBlock(evBuffer);
            // Encrypting the verifier and then its MD5 in one continuous keystream lets
            // VerifyPassword decrypt them in the same order. The RC4 state is left advanced
            // afterwards.
            encryptedVerifierHash = ProcessBlock(evhBuffer);

            return true;
        }

        /// <summary>
        /// Scans record headers from the start until more than 24 bytes have been counted. When a
        /// FILEPASS record has type 1 and key and hash versions of 1, it loads the 16-byte salt,
        /// verifier and verifier hash in that order. The stream is rewound on exit. It returns true
        /// even when no such record is found, and the fields then keep their previous values.
        /// </summary>
        public bool ReadEncryptionInfo(string password, Stream stm)
        {
            if (stm == null || stm.Length == 0) return false;

            stm.Seek(0, SeekOrigin.Begin);
            BinaryReader reader = new BinaryReader(stm);

            BiffRecordHeader record = new BiffRecordHeader();

            int readlen = 0;

            byte[] dest = new byte[100];

            while (readlen <= 24)
            {
                stm.Read(dest, 0, 4);
                readlen += 4;

                record.ParseBytes(dest);


                // Because of short-circuit evaluation, the type word is only read when the record
                // is a FILEPASS.
                if (record.RecordType == BiffRec.FILEPASS && reader.ReadInt16() == 1)
                {
                    int keyVers = reader.ReadInt16();
                    int hashAlgVers = reader.ReadInt16();

                    if (keyVers == 1 && hashAlgVers == 1)
                    {

                        // Read-out the crypto structures.
                        salt = reader.ReadBytes(16);
                        encryptedVerifier = reader.ReadBytes(16);
                        encryptedVerifierHash = reader.ReadBytes(16);
                    }

                }

                stm.Seek(record.Length, SeekOrigin.Current);
                readlen += record.Length;
            }

            stm.Seek(0, SeekOrigin.Begin);

            return true;
        }

        public bool IsBofRecord(BiffRecordHeader record)
        {
            if (record.RecordType == BiffRec.BOF) return true;

            return false;
        }

        public MemoryStream EncryptStream(string password, Stream xlsStream)
        {
            return DecryptWorkbook(password, xlsStream);
        }

        public MemoryStream DecryptStream(string password, Stream xlsStream)
        {
            return DecryptWorkbook(password, xlsStream);
        }
        private MemoryStream DecryptWorkbook(string password, Stream xlsStream)
        {
            // The RC4 processing is symmetric, so EncryptStream and DecryptStream both land here.
            if (xlsStream == null || xlsStream.Length == 0 || password == null || password.Length > 256) return null;

            xlsStream.Seek(0, SeekOrigin.Begin);

            System.IO.MemoryStream tempStream = new MemoryStream();

            byte[] buffer = new byte[BufferSize];

            int remainSize = (int)xlsStream.Length;
            int blockNumber = 0;

            try
            {
                while (remainSize > 0)
                {
                    // A 2500-byte stream is processed as blocks of 1024, 1024 and 452 bytes with
                    // block numbers 0, 1 and 2.
                    int writeSize = remainSize > buffer.Length ? buffer.Length : remainSize;

                    int readSize = xlsStream.Read(buffer, 0, writeSize);

                    key = DeriveBlockKey(password, blockNumber);

                    SetKey(key);

                    // The whole 1024-byte buffer is processed even for a short last read, but only
                    // readSize bytes are written. ProcessBlock returns a new array of the same
                    // length.
                    buffer = ProcessBlock(buffer);

                    tempStream.Write(buffer, 0, readSize);

                    remainSize -= readSize;

                    blockNumber++;
                }
            }
            catch
            {
                // Any exception abandons the output, and null is returned.
                tempStream = null;
            }
            xlsStream.Seek(0, SeekOrigin.Begin);

            if (tempStream != null) tempStream.Seek(0, SeekOrigin.Begin);

            return tempStream;

        }

        public MemoryStream ConvertStream(Stream xlsStreamSrc, MemoryStream tempStream)
        {
            // Both streams must have the same length because records are read at matching
            // positions in each.
            if (xlsStreamSrc == null || tempStream == null || xlsStreamSrc.Length != tempStream.Length) return null;

            xlsStreamSrc.Seek(0, SeekOrigin.Begin);
            tempStream.Seek(0, SeekOrigin.Begin);

            bool useBiffStream = product != null && product.Product == SupportedProduct.SpreadWin;
            // The SpreadWin product gets a BiffMemoryStream as output, and other products get a
            // plain MemoryStream.
            MemoryStream encryptedWorkbook = useBiffStream ? new BiffMemoryStream() : new System.IO.MemoryStream();

            byte[] buffer = new byte[RecordBufferSize];

            int pos = 0;

            BiffRecordHeader record = new BiffRecordHeader();

            int readSize = 4;

            try
            {
                while (pos < xlsStreamSrc.Length)
                {
                    xlsStreamSrc.Read(buffer, 0, readSize);
                    record.ParseBytes(buffer);

                    pos += readSize;
                    // Skipping the header in the processed copy keeps it aligned with the source.
                    tempStream.Seek(readSize, SeekOrigin.Current);

                    if (record.RecordType == BiffRec.FILEPASS)
                    {
                        xlsStreamSrc.Read(buffer, readSize, record.Length);

                        // FILEPASS bodies come from the source with the current salt, verifier and
                        // hash patched in at body offsets 6, 22 and 38, after the type word and
                        // two version words.
                        System.Array.Copy(salt, 0, buffer, readSize + 6, 16);
                        System.Array.Copy(encryptedVerifier, 0, buffer, readSize + 22, 16);
                        System.Array.Copy(encryptedVerifierHash, 0, buffer, readSize + 38, 16);

                    }
                    else if (record.RecordType == BiffRec.BUNDLESHEET)
                    {
                        // The first 4 bytes of a BUNDLESHEET body come from the source, and the
                        // remaining length - 4 bytes come from the processed copy.
                        xlsStreamSrc.Read(buffer, readSize, 4);

                        tempStream.Seek(4, SeekOrigin.Current);

                        tempStream.Read(buffer, readSize + 4, record.Length - 4);
                    }
                    else if (IsBofRecord(record))
                    {
                        xlsStreamSrc.Read(buffer, readSize, record.Length);

                    }
                    else
                    {
                        // Bodies of all other records except BOF come from the processed copy.
                        tempStream.Read(buffer, readSize, record.Length);

                    }

                    pos += record.Length;
                    // Both streams are re-seeked to the next record start, whatever the reads
                    // before consumed.
                    xlsStreamSrc.Seek(pos, SeekOrigin.Begin);

                    tempStream.Seek(pos, SeekOrigin.Begin);

                    encryptedWorkbook.Write(buffer, 0, record.Length + readSize);
                }
            }
            catch
            {
                encryptedWorkbook = null;
            }

            xlsStreamSrc.Seek(0, SeekOrigin.Begin);
            tempStream.Seek(0, SeekOrigin.Begin);

            if (encryptedWorkbook != null) encryptedWorkbook.Seek(0, SeekOrigin.Begin);

            return encryptedWorkbook;
        }

    }
}
