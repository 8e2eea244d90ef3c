/*
 * Checks that Crypt changes the text, that Decrypt with the same secret gives it back, and that
 * Decrypt with another secret throws.
 */
using System;
using Xunit;

public class KeyChainCryptoTests
{
    [Fact]
    public void CryptedTextComesBackOnlyWithTheSameSecret()
    {
        string crypted = KeyChainCrypto.Crypt("player-42", "device-secret");

        Assert.NotEqual("player-42", crypted);
        Assert.Equal("player-42", KeyChainCrypto.Decrypt(crypted, "device-secret"));
        Assert.ThrowsAny<Exception>(() => KeyChainCrypto.Decrypt(crypted, "other"));
    }
}
