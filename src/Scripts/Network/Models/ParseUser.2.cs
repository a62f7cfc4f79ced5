/*
 * Represents a user record: credentials, save data, ACL, money, purchase histories and flags. It
 * is built either with defaults for a new account or by parsing a JSON string, and it writes
 * itself back out in two shapes. Money is held encrypted in memory and decrypted only when
 * serialized. Parsing also merges in, and then deletes, old money values stored in PlayerPrefs, so
 * constructing from JSON changes local storage.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Network.Models.ACL;
using Assets.Scripts.Tools.WorkWithFiles;
using UnityEngine;

namespace Assets.Scripts.Network.Models
{
    public class ParseUser
    {
        /// <summary>
        /// New-account defaults: Id and SessionToken are "none", money is an encrypted "0", the
        /// lists are empty and LastTransactionId is -1.
        /// </summary>
        public ParseUser(string userName ,string pass, int banned)
        {
            Id = "none";
            UserName = userName;
            Password = pass;

            IsLoggedIn = false;
            SaveData = String.Empty;
            UserAcl = null;
            SessionToken = "none";

            Money = "0".Encrypt("YOUR_AES_KEY_16B");

            RealInAppHistory = new List<string>();
            LocalInAppHistory = new List<string>();

            Banned = banned;

            Bonus = 0;
            RealInAppAnalytics = new List<string>();

            LastTransactionId = -1;

            BoughtItemsAfterInApp = 0;
        }

        /// <summary>
        /// SessionToken and LastTransactionId are not read here, so they stay null and 0, unlike
        /// the -1 set by the other constructor. IsLoggedIn always starts false.
        /// </summary>
        public ParseUser(string input)
        {
            var json = new JSONObject(input);
            Id = json.GetStringField("objectId");

            UserAcl = new ACL.ACL(json.GetDictStringObject("ACL"));

            UserName = json.GetStringField("username");
            Password = json.GetStringField("password");

            SaveData = json.GetStringField("SaveData");

            var money = json.GetStringField("Money");
            var oldCaps = GetOldCaps();

            // Old money is added to the stored value. For example, Money "100" plus 25 old caps
            // becomes "125". Convert.ToInt32 throws if the stored money is not an integer string.
            if (oldCaps != 0)
            {
                money = (Convert.ToInt32(money) + oldCaps).ToString();
            }

            Money = money.Encrypt("YOUR_AES_KEY_16B");

            RealInAppHistory = json.GetListStringField("RealInAppHistory");
            LocalInAppHistory = json.GetListStringField("LocalInAppHistory");
            RealInAppAnalytics = json.GetListStringField("RealInAppAnalytics");

            Banned = json.GetIntField("Banned");
            BoughtItemsAfterInApp = json.GetIntField("BoughtItemsAfterInApp");

            Bonus = json.GetIntField("Bonus");

            IsLoggedIn = false;
        }

        public string Id { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public bool IsLoggedIn { get; set; }
        public string SaveData { get; set; }
        public ACL.ACL UserAcl { get; set; }
        public string SessionToken { get; set; }

        public string Money { get; set; }
        public List<string> RealInAppHistory { get; set; }
        public List<string> LocalInAppHistory { get; set; }

        public int Banned { get; set; }
        public int Bonus { get; set; }


        public int LastTransactionId { get; set; }

        public int BoughtItemsAfterInApp { get; set; }

        public List<string> RealInAppAnalytics { get; set; }

        #region Private Methods

        /// <summary>
        /// Returns money carried over from older local storage, from at most one source per call.
        /// "FinInfo" takes precedence: it is decrypted, parsed as an integer and square-rooted with
        /// truncation, so a stored 150 gives 12. Otherwise "PlayerCaps" is read as an int. Each key
        /// is deleted after it is read, so the same value is never returned twice.
        /// </summary>
        private int GetOldCaps()
        {
            if (PlayerPrefs.HasKey("FinInfo"))
            {
                var caps = 0;
                var finInfo = PlayerPrefs.GetString("FinInfo");
                var decrypted = finInfo.Decrypt();
                var sybby = Convert.ToInt32(decrypted);
                caps = (int)Math.Sqrt(sybby);
                PlayerPrefs.DeleteKey("FinInfo");
                return caps;
            }

            var oldCaps = 0;
            if (PlayerPrefs.HasKey("PlayerCaps"))
            {
                oldCaps = PlayerPrefs.GetInt("PlayerCaps");
                PlayerPrefs.DeleteKey("PlayerCaps");
            }
            return oldCaps;
        }

        #endregion

        /// <summary>
        /// Writes every persisted field, including id, credentials and Bonus, with Money decrypted
        /// back to plain text. SessionToken, IsLoggedIn and LastTransactionId are not written.
        /// </summary>
        public JSONObject GetSerializedJson()
        {
            var emptyJson = new JSONObject();
            emptyJson.AddField("objectId", Id);
            emptyJson.AddField("username", UserName);
            emptyJson.AddField("password", Password);
            emptyJson.AddField("SaveData", SaveData);
            emptyJson.AddField("ACL", UserAcl != null ? UserAcl.Serialize() : new JSONObject());
            emptyJson.AddField("Money", Money.Decrypt());
            emptyJson.AddListString(RealInAppHistory, "RealInAppHistory");
            emptyJson.AddListString(LocalInAppHistory, "LocalInAppHistory");
            emptyJson.AddListString(RealInAppAnalytics, "RealInAppAnalytics");
            emptyJson.AddField("Banned", Banned);
            emptyJson.AddField("BoughtItemsAfterInApp", BoughtItemsAfterInApp);
            emptyJson.AddField("Bonus", Bonus);
            return emptyJson;
        }
        /// <summary>
        /// Same as GetSerializedJson, but without objectId, username, password and Bonus.
        /// </summary>
        public JSONObject GetSerializedJsonToServer()
        {
            var emptyJson = new JSONObject();
            emptyJson.AddField("SaveData", SaveData);
            emptyJson.AddField("ACL", UserAcl != null ? UserAcl.Serialize() : new JSONObject());
            emptyJson.AddField("Money", Money.Decrypt());
            emptyJson.AddListString(RealInAppHistory, "RealInAppHistory");
            emptyJson.AddListString(LocalInAppHistory, "LocalInAppHistory");
            emptyJson.AddListString(RealInAppAnalytics, "RealInAppAnalytics");
            emptyJson.AddField("Banned", Banned);
            emptyJson.AddField("BoughtItemsAfterInApp", BoughtItemsAfterInApp);
            return emptyJson;
        }

    }
}
