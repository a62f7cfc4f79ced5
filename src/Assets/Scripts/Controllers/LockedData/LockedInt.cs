using Assets.Scripts.Controllers.MainManagers;

namespace Assets.Scripts.Controllers.LockedData
{
    public class LockedInt
    {
        private string _value;

        public int Value
        {
            get
            {
                if (string.IsNullOrEmpty(_value))
                {
                    _value = DataManager.RandomInt.ToString();
                    return 0;
                }
                return int.Parse(_value) - DataManager.RandomInt;
            }
            set
            {
                _value = (value + DataManager.RandomInt).ToString();
            }
        }
    }
}
