using System;
using System.Web;
using WebService;

namespace Zenritix.BusinessAccess
{
    /// <summary>
    /// Encryption as the business layer names it; hands on to GeneralClass, so a password stored
    /// with Encrypt comes back with Decrypt.
    /// </summary>
    public class GlobalFunctions
    {
        public static string Encrypt(string text)
        {
            return GeneralClass.Encrypt(text);
        }

        public static string Decrypt(string text)
        {
            return GeneralClass.Decrypt(text);
        }
    }
}
