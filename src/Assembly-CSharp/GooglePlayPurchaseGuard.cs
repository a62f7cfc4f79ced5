/*
 * Checks that a purchase JSON string carries a valid RSA signature, given in Base64, under a
 * public key in XML form, hashing its UTF-8 bytes with SHA-1.
 */
using System;

public static class GooglePlayPurchaseGuard
{
	public static bool Verify (string purchaseJson, string base64Signature, string xmlPublicKey)
	{
		using (System.Security.Cryptography.RSACryptoServiceProvider rSACryptoServiceProvider = new System.Security.Cryptography.RSACryptoServiceProvider()) {
			try {
				rSACryptoServiceProvider.FromXmlString (xmlPublicKey);
				byte[] signature = System.Convert.FromBase64String (base64Signature);
				System.Security.Cryptography.SHA1Managed sha = new System.Security.Cryptography.SHA1Managed();
				byte[] bytes = System.Text.Encoding.UTF8.GetBytes(purchaseJson);
				bool result = rSACryptoServiceProvider.VerifyData(bytes, sha, signature);
				return result;
			} catch (System.Exception ex) {
				// Malformed key XML or Base64 throws and lands here, so after logging the method
				// falls through to return false.
				UnityEngine.Debug.Log(ex);
			}
		}
		return false;
	}
}
