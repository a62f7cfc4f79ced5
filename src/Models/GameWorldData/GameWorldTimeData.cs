/*
 * Builds the calendar settings from JSON, with the values passed to each read as its defaults: a
 * 365-day year, start day 0, cycle time 0, and an empty month list.
 */
using System.Collections.Generic;
using Tools.WorkWithFiles;

namespace Models.GameWorldData
{
    /// <summary>
    /// Game world calendar: year length, the day and time a new game starts with, and the months
    /// </summary>
    public class GameWorldTimeData
    {
        public GameWorldTimeData(JSONObject json)
        {
            DaysInYear = MyJsonHelper.GetIntField(json, "days_in_year", 365);
            StartGameCycleTime = MyJsonHelper.GetFloatField(json, "start_game_cycle_time", 0);
            StartGameDay = MyJsonHelper.GetIntField(json, "start_game_day", 0);

            MonthsData = new List<MonthData>();
            // Without a "months_data" field, MonthsData stays an empty list rather than null.
            // Otherwise the months are kept in the order the JSON lists them.
            if (MyJsonHelper.HasFiled(json, "months_data"))
            {
                foreach (JSONObject monthJson in json["months_data"].list)
                {
                    MonthsData.Add(new MonthData(monthJson));
                }
            }
        }

        public int DaysInYear { get; private set; }

        public float StartGameCycleTime { get; private set; }

        public int StartGameDay { get; private set; }

        public List<MonthData> MonthsData { get; private set; }
    }
}
