/*
 * Stores the player's caps count in PlayerPrefs as an encrypted string of its square. It moves an
 * older plain integer entry into that form on first read.
 */
using System;

using UnityEngine;
using Tools.WorkWithFiles;

namespace Models
{
    public class PlayerCaps : MonoBehaviour
    {
        public static void WriteCaps(int caps)
        {
            // Squared before encrypting; GetCaps undoes it with a square root, so 12 is stored as
            // "144" and read back as 12.
            string capsStr = (caps*caps).ToString();
            string result = AES.Encrypt(capsStr, "PLACEHOLDER_KEY_");
            PlayerPrefs.SetString("FinInfo", result);
        }
     
        public static int GetCaps()
        {
            if (PlayerPrefs.HasKey("FinInfo"))
            {
                var buff = PlayerPrefs.GetString("FinInfo");
                var str = AES.Decrypt(buff, "");
                var capsNew = Convert.ToInt32(str);
                var caps = (int)Math.Sqrt(capsNew);
                return caps;
            }

            // No encrypted entry yet: take the old plain value, or 0, and rewrite it in the new
            // form so later reads use the branch above.
            var capsOld = 0;
            if(PlayerPrefs.HasKey("PlayerCaps"))
            {
                capsOld = PlayerPrefs.GetInt("PlayerCaps");
            }
            WriteCaps(capsOld);
            return capsOld;
        }
    }
}
