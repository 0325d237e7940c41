/*
 * Creates an RSA key pair and stores both halves as Base64 strings in PlayerPrefs. Generate
 * encodes the private key as PKCS#8 PrivateKeyInfo and the public key as X.509
 * SubjectPublicKeyInfo, which are the DER forms that Crypto.Decrypt and Crypto.Encrypt parse back.
 */
using System;

using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Utilities;
using Org.BouncyCastle.Utilities.IO.Pem;
using Org.BouncyCastle.X509;
using Org.BouncyCastle;
using UnityEngine;

public class KeyPair
{
    /// <summary>
    /// Every construction writes both arguments to PlayerPrefs, so all instances share one stored
    /// pair and the latest construction or setter call wins.
    /// </summary>
    public KeyPair(string publicKey = null, string privateKey = null)
    {
        Public = publicKey;
        Private = privateKey;
    }

    public string Public
    {
        get
        {
            return PlayerPrefs.GetString("AT_PublicKey");
        }

        set
        {
            PlayerPrefs.SetString("AT_PublicKey", value);
        }
    }

    public string Private
    {
        get
        {
            return PlayerPrefs.GetString("AT_PrivateKey");
        }

        set
        {
            PlayerPrefs.SetString("AT_PrivateKey", value);
        }
    }

    /// <summary>
    /// Generate an RSA key pair using the BouncyCastle library. 4096 is suggested since vulnerabilities are accessible with sizes < 4096
    /// </summary>
    /// <param name="keySize"> Strength of the key (in bits)</param>
    public static KeyPair Generate(short keySize = 2048)
    {
        var generator = new RsaKeyPairGenerator();
        // A fresh SecureRandom seeds the generator, so each call yields a different pair.
        generator.Init(new KeyGenerationParameters(new SecureRandom(), keySize));

        var keys = generator.GenerateKeyPair();

        PrivateKeyInfo pkcs8PrivateKey = PrivateKeyInfoFactory.CreatePrivateKeyInfo(keys.Private);
        byte[] privateBytes = pkcs8PrivateKey.ToAsn1Object().GetDerEncoded();
        string privateString = Convert.ToBase64String(privateBytes);

        SubjectPublicKeyInfo subPubKey = SubjectPublicKeyInfoFactory.CreateSubjectPublicKeyInfo(keys.Public);
        byte[] publicBytes = subPubKey.ToAsn1Object().GetDerEncoded();
        // For a 2048-bit key with the default exponent 65537, the public DER is 294 bytes, which
        // Base64 turns into 392 characters.
        string publicString = Convert.ToBase64String(publicBytes);

        return new KeyPair(publicString, privateString);
    }
}
