/*
 * Checks that GooglePlayPurchaseGuard.Verify accepts a purchase only when its base64 signature was
 * made by the store's RSA key over the exact same JSON text. It rejects tampered data, a foreign
 * key, malformed base64 and an empty key.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Controllers;
using Xunit;

namespace Game.Tests
{
    // A purchase is accepted only with a signature that the store's public key verifies.
    public class PurchaseGuardTests
    {
        private const string Purchase = "{\"orderId\":\"GPA.1\",\"productId\":\"caps_pack\",\"purchaseState\":0}";

        private static string Sign(RSA key, string data)
        {
            // Signs the UTF-8 bytes with SHA-1 and PKCS#1 v1.5 padding, the scheme the accepting
            // case expects Verify to check.
            return Convert.ToBase64String(key.SignData(Encoding.UTF8.GetBytes(data), HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1));
        }

        [Fact]
        public void OnlyASignatureOfTheStoreKeyOverTheSamePurchaseIsAccepted()
        {
            using (var store = RSA.Create(2048))
            using (var other = RSA.Create(2048))
            {
                // The false argument exports only the modulus and exponent, so the guard gets just
                // the public key.
                var publicKey = store.ToXmlString(false);

                Assert.True(GooglePlayPurchaseGuard.Verify(Purchase, Sign(store, Purchase), publicKey));
                // The product id is changed but the signature is kept, so the signed bytes no
                // longer match.
                Assert.False(GooglePlayPurchaseGuard.Verify(Purchase.Replace("caps_pack", "gold_pack"), Sign(store, Purchase), publicKey));
                Assert.False(GooglePlayPurchaseGuard.Verify(Purchase, Sign(other, Purchase), publicKey));
                // Verify must return false here rather than throw.
                Assert.False(GooglePlayPurchaseGuard.Verify(Purchase, "not base64", publicKey));
                Assert.False(GooglePlayPurchaseGuard.Verify(Purchase, Sign(store, Purchase), "<RSAKeyValue/>"));
            }
        }
    }
}
