/*
 * Checks a purchase receipt by verifying an RSA SHA-1 signature over the UTF-8 bytes of the
 * purchase JSON against an XML public key.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Assets.Scripts.Controllers
{
	public static class GooglePlayPurchaseGuard
	{
		public static bool Verify(string purchaseJson, string base64Signature, string xmlPublicKey)
		{
			using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
			{
				try
				{
					rsa.FromXmlString(xmlPublicKey);

					var	signature = Convert.FromBase64String(base64Signature);
					var	sha1 = new SHA1Managed();
					var	data = Encoding.UTF8.GetBytes(purchaseJson);
					return rsa.VerifyData(data, sha1, signature);
				}
				catch (Exception e)
				{
					Debug.Log(e);
				}
			}
			// Reached when key parsing, Base64 decoding or verification throws; the logged
			// exception counts as a failed check.
			return false;
		}
	}
}
