/*
 * Compute draws a fresh 16-byte random salt and derives a 32-byte key with PBKDF2-SHA256 at 10000
 * iterations. Matches splits a stored value, derives again with the stored salt and compares the
 * bytes.
 */
using System;
using System.Linq;
using System.Security.Cryptography;

namespace MvcApplication2.Models
{
    // A password is kept as "salt:hash" in Base64, the hash a salted PBKDF2 of it.
    public static class PasswordHash
    {
        public static string Compute(string password)
        {
            byte[] salt = new byte[16];
            using (var random = RandomNumberGenerator.Create())
            {
                random.GetBytes(salt);
            }
            return Convert.ToBase64String(salt) + ":" + Convert.ToBase64String(Derive(password, salt));
        }

        public static bool Matches(string password, string stored)
        {
            string[] parts = stored.Split(':');
            // A null password, or a value without exactly one colon, gives false without deriving.
            // Base64 never contains a colon, so a value from Compute always splits in two.
            return password != null && parts.Length == 2
                && Derive(password, Convert.FromBase64String(parts[0])).SequenceEqual(Convert.FromBase64String(parts[1]));
        }

        static byte[] Derive(string password, byte[] salt)
        {
            using (var pbkdf2 = new Rfc2898DeriveBytes(password, salt, 10000, HashAlgorithmName.SHA256))
            {
                return pbkdf2.GetBytes(32);
            }
        }
    }
}
