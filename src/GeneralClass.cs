using System;
using System.Security.Cryptography;
using System.Text;
using System.Web;

namespace WebService
{
    /// <summary>
    /// Reversible text encryption: AES with a fixed key, Base64 text, the same output for the same
    /// input. Clients send Encrypt("Zenritix") or Encrypt("Apomind") as AuthKey; a text that does not
    /// decrypt throws.
    /// </summary>
    public class GeneralClass
    {
        private static readonly byte[] Key = Encoding.ASCII.GetBytes("Q7m2Vx9LpR4tZc8N1wKs6Hd3Bf5Jy0Ge");
        private static readonly byte[] IV = Encoding.ASCII.GetBytes("u3Tn8Wq1Xe6Ra9Lz");

        public static string Encrypt(string text)
        {
            using (Aes aes = Aes.Create())
            using (ICryptoTransform encryptor = aes.CreateEncryptor(Key, IV))
            {
                byte[] plain = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
            }
        }

        public static string Decrypt(string text)
        {
            using (Aes aes = Aes.Create())
            using (ICryptoTransform decryptor = aes.CreateDecryptor(Key, IV))
            {
                byte[] cipher = Convert.FromBase64String(text);
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
            }
        }
    }
}
