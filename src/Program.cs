/*
 * Demonstrates an RSA round trip. Start generates a key pair, encrypts its base64 public key under
 * the game key, decrypts a sample response with the private key, then encrypts the decrypted token
 * under the game key again, logging each step. KeyPair.Generate uses BouncyCastle to create and
 * serialize the keys. Crypto parses those base64 DER keys with BouncyCastle factories, converts
 * them to RSAParameters and runs RSACryptoServiceProvider. The game key is passed as Encrypt's
 * publicKey argument, so it must be a base64 DER SubjectPublicKeyInfo.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using UnityEngine;
 
public class Program : MonoBehaviour
{
    void Start()
    {
        // Replace with your own game key
        var gameKey = "<Game_Key_Here>";

        // Generate a RSA Keypair
        var keyPair = KeyPair.Generate();

        // Store your Public and Private key securely (or don't share)

        // Encrypt your public key with the game key
        var encryptedPayloadRequest = Crypto.Encrypt(
            gameKey,
            keyPair.Public);

        Debug.Log("encryptedPayloadRequest: " + encryptedPayloadRequest);

        // Encrypted Payload Response Example using Public Key
        var encryptedPayloadResponse =
            "OWoYD5OckEAuh5J4YdlLKV75qgxJMEWnwwGI9e9PxycdfYQhiOZSWsoBjbclsbhQ8lVs0PLTUruXu8+5i+LYndPE6IWdTo1bJWK3MuMclgCTKxmLa1UxUkz/zyViu5nSIcb2XlQXiMOfml6fMYsw8A+P1iaqXDRdQid6GESiZGA=";

        // Decrypting the response
        var playerTokenExample = Crypto.Decrypt(keyPair.Private, encryptedPayloadResponse);

        // Only the length is logged, which keeps the decrypted token itself out of the log.
        Debug.Log("playerTokenExample decrypted, length: " + playerTokenExample.Length);

        // Create new token using player token
        var encryptedAuthTokenExample = Crypto.Encrypt(
            gameKey,
            playerTokenExample);

        Debug.Log("encryptedAuthTokenExample: " + encryptedAuthTokenExample);
    }

    public class KeyPair
    {
        public readonly string Public;
        public readonly string Private;
     
        public KeyPair(string publicKey = null, string privateKey = null)
        {
            Public = publicKey;
            Private = privateKey;
        }
     
        /// <summary>
        /// Creates an RSA key pair of keySize bits (1024 by default) using SecureRandom and
        /// serializes both keys as base64 DER. The private key is written as a PKCS#8
        /// PrivateKeyInfo and the public key as an X.509 SubjectPublicKeyInfo, the forms that
        /// Crypto parses back.
        /// </summary>
        public static KeyPair Generate(short keySize = 1024)
        {
            var generator = new RsaKeyPairGenerator();
            generator.Init(new KeyGenerationParameters(new SecureRandom(), keySize));
     
            var asymmetricCipherKeyPair = generator.GenerateKeyPair();
     
            var privateKey = PrivateKeyInfoFactory.CreatePrivateKeyInfo(asymmetricCipherKeyPair.Private);
            var serializedPrivateBytes = privateKey.ToAsn1Object().GetDerEncoded();
            var serializedPrivate = Convert.ToBase64String(serializedPrivateBytes);
     
            var publicKey = SubjectPublicKeyInfoFactory.CreateSubjectPublicKeyInfo(asymmetricCipherKeyPair.Public);
            var serializedPublicBytes = publicKey.ToAsn1Object().GetDerEncoded();
            var serializedPublic = Convert.ToBase64String(serializedPublicBytes);
     
            return new KeyPair(serializedPublic, serializedPrivate);
        }
    }
    
    public class Crypto {
        public static string Encrypt(string publicKey, string payload)
        {
            // Parse public key
            var keyParameter = (RsaKeyParameters) PublicKeyFactory.CreateKey(Convert.FromBase64String(publicKey));
            var rsaParam = DotNetUtilities.ToRSAParameters(keyParameter);
     
            // Encrypt using public key
            var csp = new RSACryptoServiceProvider();
            csp.ImportParameters(rsaParam);
            // Passing false selects PKCS#1 v1.5 padding, which caps the UTF-8 payload at the
            // modulus size minus 11 bytes; a 2048-bit key, for example, allows 245 bytes. Larger
            // payloads throw CryptographicException.
            var encryptedBytes = csp.Encrypt(Encoding.UTF8.GetBytes(payload), false);

            return Convert.ToBase64String(encryptedBytes);
        }
        
        /// <summary>
        /// Reverses Encrypt: takes a base64 PKCS#8 RSA private key, as Generate produces, and
        /// base64 ciphertext. The padding flag must match Encrypt's, and a wrong key or damaged
        /// ciphertext throws CryptographicException.
        /// </summary>
        public static string Decrypt(string privateKey, string encryptedPayload)
        {
            // Parse private key
            var keyParameter = (RsaPrivateCrtKeyParameters) PrivateKeyFactory.CreateKey(Convert.FromBase64String(privateKey));
            var rsaParam = DotNetUtilities.ToRSAParameters(keyParameter);
    
            // Decrypt using private key
            var csp = new RSACryptoServiceProvider();
            csp.ImportParameters(rsaParam);
            var decryptedBytes = csp.Decrypt(Convert.FromBase64String(encryptedPayload), false);
    
            return Encoding.UTF8.GetString(decryptedBytes);
        }
    }
}
