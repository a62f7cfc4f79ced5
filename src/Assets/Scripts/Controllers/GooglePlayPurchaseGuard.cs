/*
 * Checks a purchase payload against its signature: the RSA public key is loaded from XML, the
 * signature is decoded from Base64, and the UTF-8 bytes of the JSON are verified with SHA-1. Any
 * exception along the way, such as a malformed key or invalid Base64, is logged and treated as a
 * failed check.
 */
using System;
using UnityEngine;

namespace Controllers
{
    /*
     verification of signature of received purchases
    */
    public static class GooglePlayPurchaseGuard
    {
        public static bool Verify(string purchaseJson, string base64Signature, string xmlPublicKey)
        {
            using (var rsa = new System.Security.Cryptography.RSACryptoServiceProvider())
            {
                try
                {
                    rsa.FromXmlString(xmlPublicKey);
                    var signature = Convert.FromBase64String(base64Signature);
                    var sha = new System.Security.Cryptography.SHA1Managed();
                    var data = System.Text.Encoding.UTF8.GetBytes(purchaseJson);
                    return rsa.VerifyData(data, sha, signature);
                }
                catch (Exception e)
                {
                    Debug.Log(e);
                }
                // Reached only when an exception was caught, so every error result is false.
                return false;
            }
        }
    }
}
