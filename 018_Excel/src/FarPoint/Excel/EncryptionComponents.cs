/*
 * Maps the XML encryption descriptor onto classes for XmlSerializer, and names the two streams,
 * EncryptionInfo and EncryptedPackage, that such a container holds. CT_Encryption is the root
 * element, holding a keyData element, a dataIntegrity element that may be nil, and a keyEncryptors
 * list. Each CT_KeyEncryptor carries a uri attribute and an encryptedKey element of type
 * CT_PasswordKeyEncryptor, which lives in a second, password namespace. The classes only hold
 * values and do no cryptography themselves, and every byte array travels as Base64 text.
 */
using System;
using System.Security.Cryptography;
using System.Xml.Serialization;
using System.Security;

/// <summary>
/// These are stream names inside the compound file. They are mutable public static fields, so an
/// assignment anywhere changes the name for all later users.
/// </summary>
static class OleEncryptionStreamNames
{
	public static string EncryptionInfo = @"EncryptionInfo";

	public static string EncryptedPackage = @"EncryptedPackage";
}

namespace FarPoint.Excel
{
	/// <summary>
	/// The XmlRoot attribute fixes the element name encryption and its namespace when this type is
	/// serialized as the document element.
	/// </summary>
	[Serializable]
	[XmlRootAttribute("encryption", Namespace = @"http://schemas.microsoft.com/office/2006/encryption")]
	[CLSCompliant(false)]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class CT_Encryption
	{
		private CT_KeyData keyData;
		private CT_KeyEncryptor[] keyEncryptors;
		private CT_DataIntegrity dataIntegrity;

		/// <summary>
		/// Because IsNullable is false, a null KeyData is left out of the output instead of being
		/// written as a nil element.
		/// </summary>
		[XmlElement(ElementName = "keyData", IsNullable = false, Type = typeof(CT_KeyData))]
		public CT_KeyData KeyData
		{
			get
			{
				return this.keyData;
			}
			set
			{
				this.keyData = value;
			}
		}

		/// <summary>
		/// Because IsNullable is true, a null DataIntegrity is written as an empty element marked
		/// xsi:nil="true", and reading such an element gives null.
		/// </summary>
		[XmlElement(ElementName = "dataIntegrity", IsNullable = true, Type = typeof(CT_DataIntegrity))]
		public CT_DataIntegrity DataIntegrity
		{
			get
			{
				return this.dataIntegrity;
			}
			set
			{
				this.dataIntegrity = value;
			}
		}

		/// <summary>
		/// With no XmlArrayItem, each item is written as an element named by the item type's
		/// XmlType, keyEncryptor. A null array leaves out the keyEncryptors wrapper.
		/// </summary>
		[XmlArray("keyEncryptors")]
		public CT_KeyEncryptor[] KeyEncryptors
		{
			get
			{
				return this.keyEncryptors;
			}
			set
			{
				this.keyEncryptors = value;
			}
		}
	}

	[Serializable]
	[XmlTypeAttribute(Namespace = @"http://schemas.microsoft.com/office/2006/encryption")]
	[CLSCompliant(false)]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class CT_KeyData
	{
		/// <summary>
		/// The uint fields are always written as attributes, even when they are 0, because nothing
		/// here suppresses them. Null strings and arrays are left out.
		/// </summary>
		private uint saltSize;
		private uint blockSize;
		private uint keyBits;
		private uint hashSize;
		private string cipherAlgorithm;
		private string cipherChaining;
		private string hashAlgorithm;
		private byte[] saltValue;

		/// <summary>
		/// Namespace null keeps the attribute unqualified, as with all attributes in these classes.
		/// </summary>
		[XmlAttribute(AttributeName = "saltSize", Namespace = null)]
		public uint SaltSize
		{
			get
			{
				return this.saltSize;
			}
			set
			{
				this.saltSize = value;
			}
		}

		[XmlAttribute(AttributeName = "blockSize", Namespace = null)]
		public uint BlockSize
		{
			get
			{
				return this.blockSize;
			}
			set
			{
				this.blockSize = value;
			}
		}

		[XmlAttribute(AttributeName = "keyBits", Namespace = null)]
		public uint KeyBits
		{
			get
			{
				return this.keyBits;
			}
			set
			{
				this.keyBits = value;
			}
		}

		[XmlAttribute(AttributeName = "hashSize", Namespace = null)]
		public uint HashSize
		{
			get
			{
				return this.hashSize;
			}
			set
			{
				this.hashSize = value;
			}
		}

		[XmlAttribute(AttributeName = "cipherAlgorithm", Namespace = null)]
		public string CipherAlgorithm
		{
			get
			{
				return this.cipherAlgorithm;
			}
			set
			{
				this.cipherAlgorithm = value;
			}
		}

		[XmlAttribute(AttributeName = "cipherChaining", Namespace = null)]
		public string CipherChaining
		{
			get
			{
				return this.cipherChaining;
			}
			set
			{
				this.cipherChaining = value;
			}
		}

		[XmlAttribute(AttributeName = "hashAlgorithm", Namespace = null)]
		public string HashAlgorithm
		{
			get
			{
				return this.hashAlgorithm;
			}
			set
			{
				this.hashAlgorithm = value;
			}
		}

		/// <summary>
		/// DataType base64Binary makes the serializer encode the bytes as Base64 on write and
		/// decode them on read. SaltSize is a separate attribute and is not derived from this
		/// array's length.
		/// </summary>
		[XmlAttribute(AttributeName = "saltValue", Namespace = null, DataType = "base64Binary")]
		public byte[] SaltValue
		{
			get
			{
				return this.saltValue;
			}
			set
			{
				this.saltValue = value;
			}
		}
	}

	/// <summary>
	/// The HMAC key and value stay in their encrypted form; this class only carries them.
	/// </summary>
	[Serializable]
	[XmlTypeAttribute(Namespace = @"http://schemas.microsoft.com/office/2006/encryption")]
	[CLSCompliant(false)]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class CT_DataIntegrity
	{
		private byte[] encryptedHmacKey;
		private byte[] encryptedHmacValue;

		/// <summary>
		/// Both attributes are Base64 text, and a null array leaves its attribute out.
		/// </summary>
		[XmlAttribute(AttributeName = "encryptedHmacKey", Namespace = null, DataType = "base64Binary")]
		public byte[] EncryptedHmacKey
		{
			get
			{
				return this.encryptedHmacKey;
			}
			set
			{
				this.encryptedHmacKey = value;
			}
		}

		[XmlAttribute(AttributeName = "encryptedHmacValue", Namespace = null, DataType = "base64Binary")]
		public byte[] EncryptedHmacValue
		{
			get
			{
				return this.encryptedHmacValue;
			}
			set
			{
				this.encryptedHmacValue = value;
			}
		}
	}

	/// <summary>
	/// XmlType supplies the element name keyEncryptor that the items of CT_Encryption.KeyEncryptors
	/// take.
	/// </summary>
	[Serializable]
	[XmlType("keyEncryptor", Namespace = @"http://schemas.microsoft.com/office/2006/encryption")]
	[CLSCompliant(false)]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class CT_KeyEncryptor
	{
		private CT_PasswordKeyEncryptor any;
		private string uri;

		/// <summary>
		/// The child element is named encryptedKey and sits in the password namespace, not in the
		/// encryption namespace of its keyEncryptor parent. Being typed CT_PasswordKeyEncryptor, it
		/// holds only that encryptor shape.
		/// </summary>
		[XmlElement(ElementName = "encryptedKey", Namespace = @"http://schemas.microsoft.com/office/2006/keyEncryptor/password")]
		public CT_PasswordKeyEncryptor Any
		{
			get
			{
				return this.any;
			}
			set
			{
				this.any = value;
			}
		}

		/// <summary>
		/// DataType token declares the uri as an xs:token string.
		/// </summary>
		[XmlAttribute(AttributeName = "uri", Namespace = null, DataType = "token")]
		public string Uri
		{
			get
			{
				return this.uri;
			}
			set
			{
				this.uri = value;
			}
		}
	}

	/// <summary>
	/// Repeats CT_KeyData's attributes and adds spinCount and three encrypted byte arrays.
	/// </summary>
	[Serializable]
	[XmlType(Namespace = @"http://schemas.microsoft.com/office/2006/keyEncryptor/password")]
	[CLSCompliant(false)]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class CT_PasswordKeyEncryptor
	{
		private uint saltSize;
		private uint blockSize;
		private uint keyBits;
		private uint hashSize;
		private string cipherAlgorithm;
		private string cipherChaining;
		private string hashAlgorithm;
		private byte[] saltValue;
		/// <summary>
		/// SpinCount is a plain uint, so an unset value is written as spinCount="0".
		/// </summary>
		private uint spinCount;
		private byte[] encryptedVerifierHashInput;
		private byte[] encryptedVerifierHashValue;
		private byte[] encryptedKeyValue;

		[XmlAttribute(AttributeName = "saltSize", Namespace = null)]
		public uint SaltSize
		{
			get
			{
				return this.saltSize;
			}
			set
			{
				this.saltSize = value;
			}
		}

		[XmlAttribute(AttributeName = "blockSize", Namespace = null)]
		public uint BlockSize
		{
			get
			{
				return this.blockSize;
			}
			set
			{
				this.blockSize = value;
			}
		}

		[XmlAttribute(AttributeName = "keyBits", Namespace = null)]
		public uint KeyBits
		{
			get
			{
				return this.keyBits;
			}
			set
			{
				this.keyBits = value;
			}
		}

		[XmlAttribute(AttributeName = "hashSize", Namespace = null)]
		public uint HashSize
		{
			get
			{
				return this.hashSize;
			}
			set
			{
				this.hashSize = value;
			}
		}

		[XmlAttribute(AttributeName = "cipherAlgorithm", Namespace = null)]
		public string CipherAlgorithm
		{
			get
			{
				return this.cipherAlgorithm;
			}
			set
			{
				this.cipherAlgorithm = value;
			}
		}

		[XmlAttribute(AttributeName = "cipherChaining", Namespace = null)]
		public string CipherChaining
		{
			get
			{
				return this.cipherChaining;
			}
			set
			{
				this.cipherChaining = value;
			}
		}

		[XmlAttribute(AttributeName = "hashAlgorithm", Namespace = null)]
		public string HashAlgorithm
		{
			get
			{
				return this.hashAlgorithm;
			}
			set
			{
				this.hashAlgorithm = value;
			}
		}

		[XmlAttribute(AttributeName = "saltValue", Namespace = null, DataType = "base64Binary")]
		public byte[] SaltValue
		{
			get
			{
				return this.saltValue;
			}
			set
			{
				this.saltValue = value;
			}
		}

		[XmlAttribute(AttributeName = "spinCount", Namespace = null)]
		public uint SpinCount
		{
			get
			{
				return this.spinCount;
			}
			set
			{
				this.spinCount = value;
			}
		}

		/// <summary>
		/// The encrypted arrays are kept exactly as decoded from Base64. Nothing here checks their
		/// lengths against BlockSize or HashSize.
		/// </summary>
		[XmlAttribute(AttributeName = "encryptedVerifierHashInput", Namespace = null, DataType = "base64Binary")]
		public byte[] EncryptedVerifierHashInput
		{
			get
			{
				return this.encryptedVerifierHashInput;
			}
			set
			{
				this.encryptedVerifierHashInput = value;
			}
		}

		[XmlAttribute(AttributeName = "encryptedVerifierHashValue", Namespace = null, DataType = "base64Binary")]
		public byte[] EncryptedVerifierHashValue
		{
			get
			{
				return this.encryptedVerifierHashValue;
			}
			set
			{
				this.encryptedVerifierHashValue = value;
			}
		}

		/// <summary>
		/// As with every byte array in these classes, a null EncryptedKeyValue leaves the attribute
		/// out of the output.
		/// </summary>
		[XmlAttribute(AttributeName = "encryptedKeyValue", Namespace = null, DataType = "base64Binary")]
		public byte[] EncryptedKeyValue
		{
			get
			{
				return this.encryptedKeyValue;
			}
			set
			{
				this.encryptedKeyValue = value;
			}
		}
	}
}
