/*
 * Holds level templates keyed by their JSON keys under "player_levels"; without that section the
 * map stays empty.
 */
using System.Collections.Generic;
using Tools.WorkWithFiles;


namespace Models.PlayerLevel {
    public class LevelsData {
        private Dictionary<string, LevelTemplate> _levelsData;

        public LevelsData(JSONObject data) {
            _levelsData = new Dictionary<string, LevelTemplate>();
            if (data.HasField("player_levels")) {
                Dictionary<string, JSONObject> levels = MyJsonHelper.GetDictStringObject(data, "player_levels");
                foreach (var pair in levels) {
                    _levelsData.Add(pair.Key, new LevelTemplate(pair.Key, pair.Value));
                }
            }
        }

        /// <summary>
        /// Clamps the number to 1..Count and looks it up as text, so keys are expected to run from
        /// "1" to Count: with 10 levels, 0 reads "1" and 15 reads "10".
        /// </summary>
        public LevelTemplate GetLevelData(int levelId) {
            if (levelId < 1) {
                levelId = 1;
            }
            else if(levelId > _levelsData.Count) {
                levelId = _levelsData.Count;
            }
            return GetLevelData(levelId.ToString());
        }

        /// <summary>
        /// Unknown ids fall back to "1"; when there is no "1" key, including an empty map, the
        /// indexer throws KeyNotFoundException.
        /// </summary>
        public LevelTemplate GetLevelData(string levelId) {
            if (_levelsData.ContainsKey(levelId)) {
                return _levelsData[levelId];
            }
            return _levelsData["1"];
        }

        /// <summary>
        /// True while the level is at most the number of templates, e.g. with 10 levels, 10 passes
        /// and 11 fails.
        /// </summary>
        public bool CanLevelUp(int level) {
            return _levelsData.Count >= level;
        }
    }
}
