/*
 * Encrypts a string with AES and returns Base64 text, keeping no state between calls.
 */
using DaltaLio.CustomRenderer;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Xamarin.Forms;

namespace DaltaLio.Helpers
{
    public class EncryptionHelper
    {
        /// <summary>
        /// Null or empty input comes back as it is, and any exception gives string.Empty.
        /// </summary>
        public static string Encrypt(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            try
            {
                // The UTF-8 bytes of a 16-character literal give a 16-byte, 128-bit key; the IV is
                // the random one Aes.Create generates for this call.
                byte[] key = Encoding.UTF8.GetBytes("0123456789abcdef");
                using (var aesAlg = Aes.Create())
                {
                    // Create an encryptor
                    using (var encryptor = aesAlg.CreateEncryptor(key, aesAlg.IV))
                    {
                        using (var msEncrypt = new MemoryStream())
                        {
                            using (var csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                            {
                                // The writer must be disposed before the memory stream is read,
                                // because disposing the CryptoStream writes the final padded
                                // block.
                                using (var swEncrypt = new StreamWriter(csEncrypt))
                                {
                                    swEncrypt.Write(value);
                                }
                            }
                            byte[] iv = aesAlg.IV;
                            byte[] encryptedContent = msEncrypt.ToArray();
                            // Output layout is the IV followed by the ciphertext, so a decryptor
                            // takes the IV from the first iv.Length bytes (16 for AES).
                            byte[] result = new byte[iv.Length + encryptedContent.Length];
                            Buffer.BlockCopy(iv, 0, result, 0, iv.Length);
                            Buffer.BlockCopy(encryptedContent, 0, result, iv.Length, encryptedContent.Length);
                            string base64 = Convert.ToBase64String(result);
                            Convert.FromBase64String(base64);
                            return base64;
                        }
                    }
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
    }
}
