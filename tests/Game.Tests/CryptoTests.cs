using System;
using Xunit;

public class CryptoTests
{
    [Fact]
    public void RegistrationKeysEncryptAndDecryptAsATNetworkUsesThem()
    {
        // ATNetwork.Register generates a 1024-bit pair, sends the public half and decrypts the
        // service's answer with the private half.
        var pair = KeyPair.Generate(1024);
        string publicKey = pair.Public, privateKey = pair.Private;
        string sealedText = Crypto.Encrypt(publicKey, "player-token-123");

        Assert.NotEqual("player-token-123", sealedText);
        Assert.Equal("player-token-123", Crypto.Decrypt(privateKey, sealedText));

        var other = KeyPair.Generate(1024);
        Assert.ThrowsAny<Exception>(() => Crypto.Decrypt(other.Private, sealedText));
    }
}
