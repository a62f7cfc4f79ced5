using System;
using Controllers;
using Network;
using Tools.WorkWithFiles;

namespace Models
{
    /// <summary>
    /// The player's game money. It is kept, encrypted as there, in the user's account (ParseUser.Money), which is saved
    /// with the local user data; OnMoneyChanged gets the new amount after each change.
    /// </summary>
    public class GameMoney
    {
        // the key of ParseUser.Money
        private const string MoneyKey = "YOUR_AES_KEY_16C";

        public Action<int> OnMoneyChanged;

        private static NetworkApi NetworkApi
        {
            get { return GameManager.Instance.DataManager.NetworkPart.NetworkApi; }
        }

        public int GetMoneyAmount()
        {
            int amount;
            int.TryParse(AES.Decrypt(NetworkApi.User.Money, MoneyKey), out amount);
            return amount;
        }

        /// <param name="newAmount">the money the player has now</param>
        /// <param name="difference">how much was added (negative: paid)</param>
        public void WriteMoney(int newAmount, int difference)
        {
            NetworkApi networkApi = NetworkApi;
            networkApi.User.Money = AES.Encrypt(newAmount.ToString(), MoneyKey);
            networkApi.LocalUserData = networkApi.User.GetSerializedJson().ToString();
            networkApi.HasUpdate = true;

            if (OnMoneyChanged != null)
            {
                OnMoneyChanged(newAmount);
            }
        }

        /// <summary>
        /// Takes the price from the player's money; false (and nothing taken) when there is not enough.
        /// </summary>
        public bool PayPrice(int price)
        {
            int moneyAmount = GetMoneyAmount();
            if (price < 0 || price > moneyAmount)
            {
                return false;
            }

            WriteMoney(moneyAmount - price, -price);
            return true;
        }
    }
}
