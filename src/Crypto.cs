/*
 * Encrypts and decrypts short strings with RSA, taking keys as the Base64 strings that KeyPair
 * produces. Each method parses the key with BouncyCastle, converts it to .NET RSAParameters and
 * runs RSACryptoServiceProvider with PKCS#1 v1.5 padding, exchanging ciphertext as Base64.
 */
using System;
using System.Text;
using System.Security.Cryptography;

using Org.BouncyCastle.Security;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Encodings;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Asn1.Pkcs;

public class Crypto
{
    public Crypto()
    {

    }

    /// <summary>
    /// Encrypt the given string payload with an RSA key
    /// </summary>
    /// <param name="publicKey">The RSA public key to use when encrypting payload</param>
    /// <param name="payload">The string to encrypt</param>
    public static string Encrypt(string publicKey, string payload)
    {
        RsaKeyParameters BPubKeyParam = (RsaKeyParameters)PublicKeyFactory.CreateKey(Convert.FromBase64String(publicKey));
        RSAParameters UPubKeyParam = Org.BouncyCastle.Security.DotNetUtilities.ToRSAParameters(BPubKeyParam);
        using RSACryptoServiceProvider cipher = new RSACryptoServiceProvider();
        cipher.ImportParameters(UPubKeyParam);
        // Passing false selects PKCS#1 v1.5, which caps the UTF-8 payload at the key's byte length
        // minus 11, e.g. 256 − 11 = 245 bytes for a 2048-bit key. Each call yields a different
        // random 256-byte ciphertext, which is 344 Base64 characters.
        byte[] encryptedBytes = cipher.Encrypt(Encoding.UTF8.GetBytes(payload), false);

        return Convert.ToBase64String(encryptedBytes);
    }

    /// <summary>
    /// Decrypt the given string payload with an RSA key
    /// </summary>
    /// <param name="privateKey">The RSA private key to use when decrypting</param>
    /// <param name="encryptedPayload">The string to decrypt</param>
    public static string Decrypt(string privateKey, string encryptedPayload)
    {
        // The cast only succeeds for an RSA private key that carries CRT parameters, as Generate's
        // PKCS#8 output does.
        RsaPrivateCrtKeyParameters BPrivKeyParam = (RsaPrivateCrtKeyParameters)PrivateKeyFactory.CreateKey(Convert.FromBase64String(privateKey));
        RSAParameters UPrivKeyParam = Org.BouncyCastle.Security.DotNetUtilities.ToRSAParameters(BPrivKeyParam);
        using RSACryptoServiceProvider cipher = new RSACryptoServiceProvider();
        cipher.ImportParameters(UPrivKeyParam);
        byte[] plainbytes = cipher.Decrypt(Convert.FromBase64String(encryptedPayload), false);

        return Encoding.UTF8.GetString(plainbytes);
    }
}
