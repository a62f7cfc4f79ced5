/*
 * Reads one month from its JSON entry: name, first and last day, day and night temperature, and
 * rain chance. The fallbacks are an empty name and zeros.
 */
using Tools.WorkWithFiles;

namespace Models.GameWorldData
{
    /// <summary>
    /// One month of the game year: its days and weather
    /// </summary>
    public class MonthData
    {
        public MonthData(JSONObject json)
        {
            Name = MyJsonHelper.GetStringField(json, "name", string.Empty);
            StartDay = MyJsonHelper.GetIntField(json, "start_day", 0);
            EndDay = MyJsonHelper.GetIntField(json, "end_day", 0);
            DayTemp = MyJsonHelper.GetFloatField(json, "day_temp", 0);
            NightTemp = MyJsonHelper.GetFloatField(json, "night_temp", 0);
            // RainChance is stored as read. Its scale, fraction or percent, is set by the data and
            // not checked here.
            RainChance = MyJsonHelper.GetFloatField(json, "rain_chance", 0);
        }

        public string Name { get; private set; }

        public int StartDay { get; private set; }

        public int EndDay { get; private set; }

        public float DayTemp { get; private set; }

        public float NightTemp { get; private set; }

        public float RainChance { get; private set; }
    }
}
