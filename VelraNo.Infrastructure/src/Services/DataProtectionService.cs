/*
 * Encrypts and decrypts strings with AES using a key derived from a passphrase: the passphrase is
 * hashed with SHA-512 and the first 24 bytes become the AES key, which selects AES-192. Encrypt
 * lets Aes.Create generate a fresh IV, writes the UTF-8 text through a CryptoStream and returns
 * Base64 of the IV followed by the ciphertext. Decrypt reverses this by splitting the first
 * IV-length bytes back off. Both methods fall back to DefaultKey when key is null or empty, so a
 * value decrypts only with the same passphrase, or the same fallback, used to encrypt it.
 */
using VelraNo.Application.Contracts.Services.Common;
using System.Security.Cryptography;
using System.Text;

namespace VelraNo.Infrastructure.Services;

public class DataProtectionService : ISingletonDependency
{
    private const string DefaultKey = "REPLACE_WITH_ENCRYPTION_KEY";
    public string Encrypt(string text, string key = null)
    {
        if (string.IsNullOrEmpty(key))
        {
            key = DefaultKey;
        }

        if (string.IsNullOrEmpty(text))
        {
            throw new ArgumentException("The text must have valid value.", "text");
        }

        var clearBytes = Encoding.UTF8.GetBytes(text);

        using (var sha = SHA512.Create())
        {
            var keyBufer = new byte[24];
            // SHA-512 yields 64 bytes and only the first 24 are kept, so a passphrase of any
            // length gives a 192-bit key.
            Buffer.BlockCopy(sha.ComputeHash(Encoding.UTF8.GetBytes(key)), 0, keyBufer, 0, 24);

            using (var aesObject = Aes.Create())
            {
                if (aesObject == null)
                {
                    throw new ArgumentException("Parameter must not be null.", "aes");
                }
                aesObject.Key = keyBufer;
                using (var encryptor = aesObject.CreateEncryptor(aesObject.Key, aesObject.IV))
                {
                    using (var msEncrypt = new MemoryStream())
                    {
                        // The inner using ends before ToArray, so the CryptoStream is disposed
                        // first and flushes the final padded block. Reading msEncrypt earlier
                        // would lose that block, and MemoryStream.ToArray still works after the
                        // stream is closed.
                        using (var csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                        using (var msPlain = new MemoryStream(clearBytes))
                        {
                            msPlain.CopyTo(csEncrypt);
                        }
                        var encryptedBytes = msEncrypt.ToArray();
                        // With the default 16-byte IV and block padding, a 5-byte text gives 16
                        // bytes of ciphertext, a 32-byte combined array and a 44-character Base64
                        // result.
                        var combinedIvCt = new byte[aesObject.IV.Length + encryptedBytes.Length];
                        Array.ConstrainedCopy(aesObject.IV, 0, combinedIvCt, 0, aesObject.IV.Length);
                        Array.ConstrainedCopy(encryptedBytes, 0, combinedIvCt, aesObject.IV.Length, encryptedBytes.Length);

                        return Convert.ToBase64String(combinedIvCt);
                    }
                }
            }
        }
    }
    public string Decrypt(string encryptedText, string key = null)
    {
        if (string.IsNullOrEmpty(key))
        {
            key = DefaultKey;
        }

        if (string.IsNullOrEmpty(encryptedText))
        {
            throw new ArgumentException(
                "The encrypted text must have valid value.",
                 "encryptedText");
        }

        // Input that is not valid Base64 makes FromBase64String throw before any decryption
        // starts.
        var combinedCiphertext = Convert.FromBase64String(encryptedText);
        var cipherText = new byte[combinedCiphertext.Length];

        using (var sha = SHA512.Create())
        {
            var keyBufer = new byte[24];
            Buffer.BlockCopy(sha.ComputeHash(Encoding.UTF8.GetBytes(key)), 0, keyBufer, 0, 24);

            using (var aesObject = Aes.Create())
            {
                if (aesObject == null)
                {
                    throw new ArgumentException("Parameter must not be null.", "aes");
                }

                aesObject.Key = keyBufer;
                // The generated IV is read only for its length, which is 16 for AES. The real IV
                // is copied from the front of the input and assigned before the decryptor is
                // created.
                var iv = new byte[aesObject.IV.Length];
                var ct = new byte[cipherText.Length - iv.Length];

                Array.ConstrainedCopy(combinedCiphertext, 0, iv, 0, iv.Length);
                Array.ConstrainedCopy(combinedCiphertext, iv.Length, ct, 0, ct.Length);
                aesObject.IV = iv;

                using (var decryptor = aesObject.CreateDecryptor(aesObject.Key, aesObject.IV))
                {
                    using (var msDecrypt = new MemoryStream())
                    {
                        using (var csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Write))
                        using (var msPlain = new MemoryStream(ct))
                        {
                            msPlain.CopyTo(csDecrypt);
                        }

                        // A wrong key or damaged data normally fails the padding check when the
                        // CryptoStream is disposed, raising a CryptographicException instead of
                        // returning text.
                        return Encoding.UTF8.GetString(msDecrypt.ToArray());
                    }
                }
            }
        }
    }
}
