// Stand-in for EncryptStringSample.StringCipher (the string encryption sample the game uses for its save file,
// and for the request signature). Real crypto with System.Security.Cryptography:
// - Encrypt(plainText, passPhrase): AES-256-CBC (PKCS7) with a key from PBKDF2-SHA256 (10000 rounds) of the
//   pass phrase and a random 32-byte salt, a random 16-byte IV, then an HMAC-SHA256 tag over salt|IV|cipher
//   (key from the same PBKDF2 output). Text = Base64(salt[32] | IV[16] | cipher | tag[32]).
// - Decrypt(cipherText, passPhrase): the reverse; text that is not Base64 throws FormatException, a wrong pass
//   phrase or tampered text throws CryptographicException (the callers catch it).
// - ComputeHmac(data, key): HMAC-SHA256 of the bytes, as lowercase hex (the X-Signature header of a request).
using System;
using System.Security.Cryptography;
using System.Text;

namespace EncryptStringSample
{
    public static class StringCipher
    {
        private const int SaltSize = 32;
        private const int IvSize = 16;
        private const int TagSize = 32;
        private const int KeySize = 32;
        private const int DerivationIterations = 10000;

        public static string Encrypt(string plainText, string passPhrase)
        {
            byte[] salt = RandomNumberGenerator.GetBytes(SaltSize);
            byte[] iv = RandomNumberGenerator.GetBytes(IvSize);
            byte[] encKey;
            byte[] macKey;
            DeriveKeys(passPhrase, salt, out encKey, out macKey);

            byte[] cipher;
            using (Aes aes = Aes.Create())
            {
                aes.Key = encKey;
                cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(plainText ?? ""), iv, PaddingMode.PKCS7);
            }

            byte[] result = new byte[SaltSize + IvSize + cipher.Length + TagSize];
            Buffer.BlockCopy(salt, 0, result, 0, SaltSize);
            Buffer.BlockCopy(iv, 0, result, SaltSize, IvSize);
            Buffer.BlockCopy(cipher, 0, result, SaltSize + IvSize, cipher.Length);
            byte[] tag = HMACSHA256.HashData(macKey, new ReadOnlySpan<byte>(result, 0, SaltSize + IvSize + cipher.Length));
            Buffer.BlockCopy(tag, 0, result, SaltSize + IvSize + cipher.Length, TagSize);
            return Convert.ToBase64String(result);
        }

        public static string Decrypt(string cipherText, string passPhrase)
        {
            if (cipherText == null)
                throw new ArgumentNullException("cipherText");
            byte[] all = Convert.FromBase64String(cipherText.Trim());
            int cipherLength = all.Length - SaltSize - IvSize - TagSize;
            if (cipherLength <= 0 || cipherLength % 16 != 0)
                throw new CryptographicException("The encrypted text is too short or malformed.");

            byte[] salt = new byte[SaltSize];
            Buffer.BlockCopy(all, 0, salt, 0, SaltSize);
            byte[] encKey;
            byte[] macKey;
            DeriveKeys(passPhrase, salt, out encKey, out macKey);

            byte[] expected = HMACSHA256.HashData(macKey, new ReadOnlySpan<byte>(all, 0, SaltSize + IvSize + cipherLength));
            var actual = new ReadOnlySpan<byte>(all, SaltSize + IvSize + cipherLength, TagSize);
            if (!CryptographicOperations.FixedTimeEquals(expected, actual))
                throw new CryptographicException("The encrypted text was altered or the pass phrase is wrong.");

            byte[] iv = new byte[IvSize];
            Buffer.BlockCopy(all, SaltSize, iv, 0, IvSize);
            byte[] cipher = new byte[cipherLength];
            Buffer.BlockCopy(all, SaltSize + IvSize, cipher, 0, cipherLength);
            using (Aes aes = Aes.Create())
            {
                aes.Key = encKey;
                byte[] plain = aes.DecryptCbc(cipher, iv, PaddingMode.PKCS7);
                return Encoding.UTF8.GetString(plain);
            }
        }

        public static string ComputeHmac(byte[] data, byte[] key)
        {
            byte[] hash = HMACSHA256.HashData(key ?? new byte[0], data ?? new byte[0]);
            return Convert.ToHexString(hash).ToLowerInvariant();
        }

        private static void DeriveKeys(string passPhrase, byte[] salt, out byte[] encKey, out byte[] macKey)
        {
            byte[] keys = Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(passPhrase ?? ""), salt, DerivationIterations, HashAlgorithmName.SHA256, KeySize * 2);
            encKey = new byte[KeySize];
            macKey = new byte[KeySize];
            Buffer.BlockCopy(keys, 0, encKey, 0, KeySize);
            Buffer.BlockCopy(keys, KeySize, macKey, 0, KeySize);
        }
    }
}
