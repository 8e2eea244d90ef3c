/*
 * Encrypts and decrypts strings with DES, deriving an 8-byte key and an 8-byte IV from a secret's
 * UTF-8 bytes. Crypt turns UTF-16 text into Base64 ciphertext and Decrypt reverses it, so both
 * calls need the same secret.
 */
using System;
using System.Security.Cryptography;
using System.Text;

public class KeyChainCrypto
{
    /// <summary>
    /// The key uses the first eight secret bytes, repeating the last byte if the secret is shorter;
    /// the IV uses them in reverse, repeating the first byte. For the secret "abc", the key is a b
    /// c c c c c c and the IV is c b a a a a a a.
    /// </summary>
    private static void GetKeys(string secret, out byte[] key, out byte[] iv)
    {
        var secretBytes = Encoding.UTF8.GetBytes(secret);

        key = new byte[8];
        iv = new byte[8];

        for(int i=0; i < key.Length; ++i) {
            if (secretBytes.Length <= i)
            {
                key[i] = secretBytes[secretBytes.Length - 1];
            }
            else
            {
                key[i] = secretBytes[i];
            }
        }

        for (int i = 0; i < iv.Length; ++i)
        {
            if(secretBytes.Length - 1 - i < 0)
            {
                iv[i] = secretBytes[0];
            }
            else
            {
                iv[i] = secretBytes[secretBytes.Length - 1 - i];
            }
        }
    }

    public static string Crypt(string text, string secret)
    {
        byte[] key;
        byte[] iv;

        GetKeys(secret, out key, out iv);

        SymmetricAlgorithm algorithm = DES.Create();
        ICryptoTransform transform = algorithm.CreateEncryptor(key, iv);
        // The UTF-16 encoding here must match the GetString call in Decrypt.
        byte[] inputbuffer = Encoding.Unicode.GetBytes(text);
        byte[] outputBuffer = transform.TransformFinalBlock(inputbuffer, 0, inputbuffer.Length);
        return Convert.ToBase64String(outputBuffer);
    }

    public static string Decrypt(string text, string secret)
    {
        byte[] key;
        byte[] iv;

        GetKeys(secret, out key, out iv);

        SymmetricAlgorithm algorithm = DES.Create();
        ICryptoTransform transform = algorithm.CreateDecryptor(key, iv);
        byte[] inputbuffer = Convert.FromBase64String(text);
        byte[] outputBuffer = transform.TransformFinalBlock(inputbuffer, 0, inputbuffer.Length);
        return Encoding.Unicode.GetString(outputBuffer);
    }
}
