using Network.Models;
using UnityEngine;

namespace Network
{
    /// <summary>
    /// The player's account. The game server is not reached here: the user is the local one, kept in PlayerPrefs.
    /// </summary>
    public class NetworkApi : MonoBehaviour
    {
        private const string LocalUserKey = "local_user_data";
        private const string LocalUserLegacyKey = "local_user_data_legacy";

        public ParseUser User { get; private set; }

        // Set when the user's data has changed since it was last sent.
        public bool HasUpdate { get; set; }

        // The local user data written by the game's older versions.
        public string LocalUserDataLegacy
        {
            get { return PlayerPrefs.GetString(LocalUserLegacyKey, string.Empty); }
            set
            {
                PlayerPrefs.SetString(LocalUserLegacyKey, value);
                PlayerPrefs.Save();
            }
        }

        public string LocalUserData
        {
            get { return PlayerPrefs.GetString(LocalUserKey, string.Empty); }
            set
            {
                PlayerPrefs.SetString(LocalUserKey, value);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// Keeps the id of a paid store transaction in the user's in-app history.
        /// </summary>
        public void WriteMoneyPurchase(string transactionId)
        {
            User.RealInAppHistory.Add(transactionId);
            LocalUserData = User.GetSerializedJson().ToString();
            HasUpdate = true;
        }

        public void Initialize()
        {
            var localUserData = LocalUserData;
            if (!string.IsNullOrEmpty(localUserData))
            {
                User = new ParseUser(localUserData);
            }
            else
            {
                User = new ParseUser("Player" + Random.Range(100000, 999999), string.Empty, 0);
                LocalUserData = User.GetSerializedJson().ToString();
            }
        }
    }
}
