using Tools.WorkWithFiles;

namespace Controllers.GiveawaySystem
{
    /// <summary>
    /// One day of the daily bonus: its day number (counted from the first launch) and the caps it gives
    /// </summary>
    public class DailyBonusModel
    {
        public DailyBonusModel(JSONObject data)
        {
            Day = data.GetIntField("day");
            Gift = data.GetIntField("gift");
            State = DailyBonusState.Future;
        }

        public int Day { get; private set; }
        public int Gift { get; private set; }
        public DailyBonusState State { get; set; }
    }
}
