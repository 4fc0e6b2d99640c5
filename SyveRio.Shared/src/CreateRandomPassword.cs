/*
 * Builds a random password from a fixed set of letters, digits and symbols using the cryptographic
 * random number generator.
 */
using System.Security.Cryptography;

namespace SyveRio.Shared
{
    public class CreateRandomPassword
    {
        public static string CreateRandomPasswords(int length = 15)
        {
            // This set holds 72 characters, so each pick below is one of 72 equally likely
            // choices.
            string validChars = "ABCDEFGHJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789!@#$%^&*?_-";
            char[] chars = new char[length];
            for (int i = 0; i < length; i++)
            {
                // GetInt32's upper bound is exclusive, so indexes run from 0 to 71; a length of 0
                // gives an empty string.
                chars[i] = validChars[RandomNumberGenerator.GetInt32(0, validChars.Length)];
            }
            return new string(chars);
        }
    }
}
