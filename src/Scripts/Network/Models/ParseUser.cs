/*
 * Models a user record: identity, save data, ACL, an encrypted money balance, purchase histories
 * and flags. It is built either from a username, password and ban value with defaults, or from a
 * JSON string. Two serializers write it out: a full one, and a server one without identity fields
 * or Bonus. Money stays encrypted in memory and is decrypted only when serialized.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Tools.WorkWithFiles;
using UnityEngine;

namespace Network.Models
{
    public class ParseUser
    {
        /// <summary>
        /// A fresh local user gets "none" as id and session token, no ACL, money encrypted from
        /// "0", empty lists, and LastTransactionId -1.
        /// </summary>
        public ParseUser(string userName, string pass, int banned)
        {
            Id = "none";
            UserName = userName;
            Password = pass;
            IsLoggedIn = false;
            SaveData = string.Empty;
            UserAcl = null;
            SessionToken = "none";
            Money = AES.Encrypt("0", "YOUR_AES_KEY_16C");
            RealInAppHistory = new List<string>();
            LocalInAppHistory = new List<string>();
            Banned = banned;
            Bonus = 0;
            RealInAppAnalytics = new List<string>();
            LastTransactionId = -1;
            BoughtItemsAfterInApp = 0;
        }

        public ParseUser(string input)
        {
            JSONObject node = new JSONObject(input);

            Id = MyJsonHelper.GetStringField(node, "objectId", string.Empty);
            UserAcl = new ACL.ACL(MyJsonHelper.GetDictStringObject(node, "ACL"));
            UserName = MyJsonHelper.GetStringField(node, "username", string.Empty);
            Password = MyJsonHelper.GetStringField(node, "password", string.Empty);
            SaveData = MyJsonHelper.GetStringField(node, "SaveData", string.Empty);
            string money = MyJsonHelper.GetStringField(node, "Money", string.Empty);
            // GetOldCaps deletes the PlayerPrefs keys it reads, so any old amount is merged only
            // on the first JSON load that finds one.
            int oldCaps = GetOldCaps();
            // Example: Money "120" with an old amount of 30 becomes "150". The addition goes
            // through Convert.ToInt32, so the stored text must be an integer whenever an old
            // amount exists.
            if (oldCaps != 0)
                money = (Convert.ToInt32(money) + oldCaps).ToString();
            Money = AES.Encrypt(money, "YOUR_AES_KEY_16C");
            RealInAppHistory = MyJsonHelper.GetListStringField(node, "RealInAppHistory");
            LocalInAppHistory = MyJsonHelper.GetListStringField(node, "LocalInAppHistory");
            RealInAppAnalytics = MyJsonHelper.GetListStringField(node, "RealInAppAnalytics");
            Banned = MyJsonHelper.GetIntField(node, "Banned", 0);
            BoughtItemsAfterInApp = MyJsonHelper.GetIntField(node, "BoughtItemsAfterInApp", 0);
            Bonus = MyJsonHelper.GetIntField(node, "Bonus", 0);
            // IsLoggedIn, SessionToken and LastTransactionId are never taken from the JSON.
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

        /// <summary>
        /// Returns an old balance kept in PlayerPrefs and removes its key. FinInfo is checked
        /// first: its decrypted integer is square-rooted and truncated, so 2500 and 2600 both give
        /// 50. PlayerCaps is read only when FinInfo is absent, and the result is 0 when neither key
        /// exists.
        /// </summary>
        private int GetOldCaps()
        {
            int result;
            if (PlayerPrefs.HasKey("FinInfo"))
            {
                result = 0;
                string encMoney = PlayerPrefs.GetString("FinInfo");
                string money = AES.Decrypt(encMoney, "");
                int moneyL = Convert.ToInt32(money);
                result = (int)Math.Sqrt(moneyL);
                PlayerPrefs.DeleteKey("FinInfo");
                return result;
            }
            int playerCapsResult = 0;
            if (PlayerPrefs.HasKey("PlayerCaps"))
            {
                playerCapsResult = PlayerPrefs.GetInt("PlayerCaps");
                PlayerPrefs.DeleteKey("PlayerCaps");
            }
            return playerCapsResult;
        }

        /// <summary>
        /// Full record: money is written as decrypted plain text, and an empty JSONObject stands in
        /// when there is no ACL. SessionToken, IsLoggedIn and LastTransactionId are not written.
        /// </summary>
        public JSONObject GetSerializedJson()
        {
            JSONObject json = new JSONObject();

            json.AddField("objectId", Id);
            json.AddField("username", UserName);
            json.AddField("password", Password);
            json.AddField("SaveData", SaveData);
            json.AddField("ACL", UserAcl != null ? UserAcl.Serialize() : new JSONObject());
            json.AddField("Money", AES.Decrypt(Money, "YOUR_AES_KEY_16C"));
            MyJsonHelper.AddListString(json, RealInAppHistory, "RealInAppHistory");
            MyJsonHelper.AddListString(json, LocalInAppHistory, "LocalInAppHistory");
            MyJsonHelper.AddListString(json, RealInAppAnalytics, "RealInAppAnalytics");
            json.AddField("Banned", Banned);
            json.AddField("BoughtItemsAfterInApp", BoughtItemsAfterInApp);
            json.AddField("Bonus", Bonus);

            return json;
        }

        /// <summary>
        /// Unlike GetSerializedJson, this leaves out objectId, username, password and Bonus.
        /// </summary>
        public JSONObject GetSerializedJsonToServer()
        {
            JSONObject json = new JSONObject();

            json.AddField("SaveData", SaveData);
            json.AddField("ACL", UserAcl != null ? UserAcl.Serialize() : new JSONObject());
            json.AddField("Money", AES.Decrypt(Money, "YOUR_AES_KEY_16C"));
            MyJsonHelper.AddListString(json, RealInAppHistory, "RealInAppHistory");
            MyJsonHelper.AddListString(json, LocalInAppHistory, "LocalInAppHistory");
            MyJsonHelper.AddListString(json, RealInAppAnalytics, "RealInAppAnalytics");
            json.AddField("Banned", Banned);
            json.AddField("BoughtItemsAfterInApp", BoughtItemsAfterInApp);

            return json;
        }
    }
}
