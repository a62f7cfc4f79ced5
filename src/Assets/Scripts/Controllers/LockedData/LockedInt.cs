/*
 * Keeps an int stored as a string offset by GameUtilitiesManager.RandomInt: with RandomInt 7,
 * setting 5 stores "12", and a read subtracts 7 to give back 5.
 */
using Controllers.MainManagers;

namespace Tools.LockedData
{
    public class LockedInt
    {
        private string _value;

        public int Value
        {
            get
            {
                // An unset field reads as 0 and is first filled with the text of RandomInt.
                if (string.IsNullOrEmpty(_value))
                {
                    _value = GameUtilitiesManager.RandomInt.ToString();
                    return 0;
                }
                return int.Parse(_value) - GameUtilitiesManager.RandomInt;
            }
            set
            {
                _value = (value + GameUtilitiesManager.RandomInt).ToString();
            }
        }
    }
}
