/*
 * Encrypts and decrypts a string or byte array with DES using one static key and IV shared by both
 * methods. A string is converted to UTF-16 bytes, streamed in 256-byte chunks through a
 * CryptoStream into a memory buffer, and returned in the same form as the input. Null input
 * returns null, and any other non-string input is cast to a byte array.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

internal class DesCrypto
{
  static private byte[] key={1,2,3,4,5,6,7,8};
	static private byte[] iv={Convert.ToByte(8),Convert.ToByte(7),Convert.ToByte(6),Convert.ToByte(5),Convert.ToByte(4),Convert.ToByte(3),Convert.ToByte(2),Convert.ToByte(1)};
	
  internal static object Encrypt(object input)
  {
    if(input == null)
      return null;
    byte[] data;
    if(input is string)
      data=Encoding.Unicode.GetBytes((string)input);
    else
      data=(byte[])input;
    MemoryStream source=new MemoryStream(data,false);
    MemoryStream target=new MemoryStream();
    byte[] buffer=new byte[256];
    long position=0;
    long length=source.Length;
    DES des=new DESCryptoServiceProvider();
    // With zero padding, output is rounded up to whole 8-byte blocks: 10 input bytes encrypt to
    // 16, and decrypting those 16 gives the 10 bytes followed by 6 zeros.
    des.Padding=PaddingMode.Zeros;
    CryptoStream crypto=new CryptoStream(target,des.CreateEncryptor(key,iv),CryptoStreamMode.Write);
    // Each pass reads up to 256 bytes from the source, and a zero-byte read sets the counter to
    // length so the loop ends.
    while(position<length)
    {
      int read=source.Read(buffer,0,256);
      crypto.Write(buffer,0,read);
      if(read==0)
      {
        position=length;
      }
      else if(read<des.BlockSize)
        position+=read;
      else
        position+=(read/des.BlockSize)*des.BlockSize;
    }
    // Closing the CryptoStream writes the final padded block into target before ToArray reads it.
    crypto.Close();
    if(input is string)
    {
      byte[] result=target.ToArray();
      return (Encoding.Unicode.GetString(result,0,result.Length));
    }
    else
      return target.ToArray();
  }
   
  internal static object Decrypt(object input)
  {
    if(input == null)
      return null;
    byte[] data;
    if(input is string)
      data=Encoding.Unicode.GetBytes((string)input);
    else
      data=(byte[])input;
    MemoryStream source=new MemoryStream(data,false);
    MemoryStream target=new MemoryStream();
    byte[] buffer=new byte[256];
    long i=0;
    long length=source.Length;
    DES des=new DESCryptoServiceProvider();
    des.Padding=PaddingMode.Zeros;
    CryptoStream crypto=new CryptoStream(target,des.CreateDecryptor(key,iv),CryptoStreamMode.Write);
    while(i<length)
    {
      int read=source.Read(buffer,0,256);
      crypto.Write(buffer,0,read);
      if(read==0)
      {
        i=length;
      }
      else if(read<des.BlockSize)
        i+=read;
      else 
        i+=(read/des.BlockSize)*des.BlockSize;
    }
    if(input is string)
      return (Encoding.Unicode.GetString(target.ToArray(),0,unchecked((int)target.Length)));
    else
      return target.ToArray();
  }
}
