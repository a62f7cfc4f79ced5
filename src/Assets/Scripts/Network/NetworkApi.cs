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

        public ParseUser User { get; private set; }

        public string LocalUserData
        {
            get { return PlayerPrefs.GetString(LocalUserKey, string.Empty); }
            set
            {
                PlayerPrefs.SetString(LocalUserKey, value);
                PlayerPrefs.Save();
            }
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
