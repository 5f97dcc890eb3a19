using System.Security.Cryptography;
using System.Text;

namespace TAX.HTKK.ComputeHash
{
    public static class HashGenerator
    {
        /// <summary>
        /// The HMAC-SHA256 of the UTF-8 content under the key, Base64-encoded; "" for empty
        /// content.
        /// </summary>
        public static string GenerateKey(string content, string key)
        {
            if (string.IsNullOrEmpty(content))
                return "";
            using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(key ?? "")))
                return System.Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(content)));
        }
    }
}
