/*
 * Converts the player's save state between JSON and plain fields in both directions.
 * PlayerSaveModel reads its own scalar fields and hands each nested JSON section to
 * PlayerStatsSaveModel, PlayerSkillsSaveModel and the other nested save models. GetSerializedJson
 * rebuilds the same layout by asking each nested model for its own JSON. The JSON keys are not
 * always the field names: CurrentCraft is stored under "SavedCraft" and LearnedBlueprints under
 * "UnlockedItems", so the constructor and the serializer must change together. Some sections are
 * optional and are skipped on write when there is nothing to store.
 */
using System;
using System.Collections.Generic;
using Tools.WorkWithFiles;
using UnityEngine;

namespace Models.SaveModels.Player
{
    public class PlayerSaveModel
    {
        public int SaveVersion;
        public bool OnBed;
        public bool IsInsideVehicle;
        public float CurrentCycleTime;
        public int CurrentGameDay;
        public DateTime LogoutTs;
        public int TotalSecondsPlayed;
        public int LastAirDropDay;
        public PlayerStatsSaveModel PlayerStats;
        public CurrentCraftSaveModel CurrentCraft;
        public PlayerInventorySaveModel PlayerInventory;
        public ListItemBaseSaveModel LearnedBlueprints;
        public PlayerSkillsSaveModel PlayerSkills;

        /// <summary>
        /// Reads a loaded save. The scalar fields pass a default to the helper for keys a save may
        /// lack. PlayerStats, PlayerInventory and PlayerSkills are built from their sections
        /// directly, so those models receive whatever the indexer returns for a missing key.
        /// </summary>
        public PlayerSaveModel(JSONObject jsonObj)
        {
            SaveVersion = MyJsonHelper.GetIntField(jsonObj, "SaveVersion", defaultValue: 1);
            OnBed = MyJsonHelper.GetBoolField(jsonObj, "OnBed", false);
            IsInsideVehicle = MyJsonHelper.GetBoolField(jsonObj, "IsInsideVehicle", false);
            CurrentCycleTime = MyJsonHelper.GetFloatField(jsonObj, "CurrentCycleTime", defaultValue: 450);
            CurrentGameDay = MyJsonHelper.GetIntField(jsonObj, "CurrentGameDay", defaultValue: 122);
            // LogoutTs is written in round-trip "o" format, which DateTime.Parse reads back. The
            // default is the current time formatted in the current culture, so a save without this
            // key is treated as logged out just now.
            LogoutTs = DateTime.Parse(MyJsonHelper.GetStringField(jsonObj, "LogoutTs", DateTime.Now.ToString()));
            TotalSecondsPlayed = MyJsonHelper.GetIntField(jsonObj, "TotalSecondsPlayed", defaultValue: 0);
            LastAirDropDay = MyJsonHelper.GetIntField(jsonObj, "LastAirDropDay", defaultValue: 0);
            PlayerStats = new PlayerStatsSaveModel(jsonObj["PlayerStats"]);
            // CurrentCraft stays null when there is no saved craft. This matches
            // GetSerializedJson, which writes "SavedCraft" only for a non-null craft.
            if (jsonObj.HasField("SavedCraft"))
            {
                CurrentCraft = new CurrentCraftSaveModel(jsonObj["SavedCraft"]);
            }
            PlayerInventory = new PlayerInventorySaveModel(jsonObj["PlayerInventory"]);
            // LearnedBlueprints is never left null: a save without "UnlockedItems" gets an empty
            // list. GetSerializedJson relies on this because it serializes this field
            // unconditionally.
            if (jsonObj.HasField("UnlockedItems"))
            {
                LearnedBlueprints = new ListItemBaseSaveModel(jsonObj["UnlockedItems"]);
            }
            else
            {
                LearnedBlueprints = new ListItemBaseSaveModel(new List<string>());
            }

            PlayerSkills = new PlayerSkillsSaveModel(jsonObj["PlayerSkills"]);

        }

        /// <summary>
        /// Leaves every field at its default, with the reference sections null. PlayerStats,
        /// PlayerInventory, LearnedBlueprints and PlayerSkills must be assigned before
        /// GetSerializedJson is called, because it dereferences them.
        /// </summary>
        public PlayerSaveModel()
        {
            
        }

        public JSONObject GetSerializedJson()
        {
            var json = new JSONObject();
            json.AddField("SaveVersion", SaveVersion);
            json.AddField("OnBed", OnBed);
            json.AddField("IsInsideVehicle", IsInsideVehicle);
            json.AddField("CurrentCycleTime", CurrentCycleTime);
            json.AddField("CurrentGameDay", CurrentGameDay);
            json.AddField("LogoutTs", LogoutTs.ToString("o"));
            json.AddField("TotalSecondsPlayed", TotalSecondsPlayed);
            json.AddField("LastAirDropDay", LastAirDropDay);
            json.AddField("PlayerStats", PlayerStats.GetSerializedJson());
            if (CurrentCraft != null)
            {
                json.AddField("SavedCraft", CurrentCraft.GetSerializedJson());
            }

            json.AddField("PlayerInventory", PlayerInventory.GetSerializedJson());
            json.AddField("UnlockedItems", LearnedBlueprints.GetSerializedJson());
            json.AddField("PlayerSkills", PlayerSkills.GetSerializedJson());

            return json;
        }
    }

    /// <summary>
    /// Holds level, experience and two skill dictionaries. ProgressSkils maps a skill key to a
    /// float and PointSkills maps one to an int; they are stored under "ProgressSkills" and
    /// "PointSkills".
    /// </summary>
    public class PlayerSkillsSaveModel
    {
        public int CurrentPlayerLevel;
        public float Experience;
        public int FreeSkillPoints;
        public Dictionary<string, float> ProgressSkils;
        public Dictionary<string, int> PointSkills;

        /// <summary>
        /// A null argument or a JSON null value yields a fresh level-1 state with empty
        /// dictionaries. This lets PlayerSaveModel pass its "PlayerSkills" section straight in.
        /// </summary>
        public PlayerSkillsSaveModel(JSONObject jsonObject = null)
        {
            if (jsonObject == null || jsonObject.IsNull)
            {
                CurrentPlayerLevel = 1;
                Experience = 0;
                FreeSkillPoints = 0;
                ProgressSkils = new Dictionary<string, float>();
                PointSkills = new Dictionary<string, int>();
            }
            else
            {
                CurrentPlayerLevel = MyJsonHelper.GetIntField(jsonObject, "PlayerLevel", defaultValue: 1);
                Experience = MyJsonHelper.GetFloatField(jsonObject, "PlayerExperience", 0);
                FreeSkillPoints = MyJsonHelper.GetIntField(jsonObject, "FreeSkillPoints", 0);
                ProgressSkils = MyJsonHelper.GetDictStringFloat(jsonObject, "ProgressSkills");
                PointSkills = MyJsonHelper.GetDictStringInt(jsonObject, "PointSkills");
            }
        }

        public JSONObject GetSerializedJson()
        {
            var json = new JSONObject();
            json.AddField("PlayerLevel", CurrentPlayerLevel);
            json.AddField("PlayerExperience", Experience);
            json.AddField("FreeSkillPoints", FreeSkillPoints);
            // Each dictionary is written as a JSON object keyed by skill name, but only when it
            // has entries. With no entries the key is absent from the save, and loading then
            // relies on the helper's handling of a missing key.
            if (ProgressSkils.Count > 0)
            {
                var progressSkilsJson = new JSONObject();
                foreach (var keyValue in ProgressSkils)
                {
                    progressSkilsJson.AddField(keyValue.Key, keyValue.Value);
                }
                json.AddField("ProgressSkills", progressSkilsJson);
            }
            if (PointSkills.Count > 0)
            {
                var pointSkillsJson = new JSONObject();
                foreach (var keyValue in PointSkills)
                {
                    pointSkillsJson.AddField(keyValue.Key, keyValue.Value);
                }
                json.AddField("PointSkills", pointSkillsJson);
            }

           return json;
        }
    }

    public class PlayerStatsSaveModel
    {
        public float Health;
        public float Hunger;
        public float Thirst;
        public float Energy;
        public bool IsDead;

        public PlayerStatsSaveModel()
        {
            
        }

        /// <summary>
        /// A null section is replaced with an empty JSONObject, so the field reads below run
        /// against an object with no keys instead of passing null to the helper.
        /// </summary>
        public PlayerStatsSaveModel(JSONObject jsonObject)
        {
            if (jsonObject == null)
            {
                jsonObject = new JSONObject();
            }

            Health = MyJsonHelper.GetFloatField(jsonObject, "health");
            Hunger = MyJsonHelper.GetFloatField(jsonObject, "hunger");
            Thirst = MyJsonHelper.GetFloatField(jsonObject, "thirst");
            Energy = MyJsonHelper.GetFloatField(jsonObject, "energy");
            IsDead = MyJsonHelper.GetBoolField(jsonObject, "is_dead");
        }


        /// <summary>
        /// Uses lowercase keys such as "is_dead", unlike the capitalized keys of the other models.
        /// These must stay identical to the keys the constructor reads.
        /// </summary>
        public JSONObject GetSerializedJson()
        {
            var json = new JSONObject();

            json.AddField("health", Health);
            json.AddField("hunger", Hunger);
            json.AddField("thirst", Thirst);
            json.AddField("energy", Energy);
            json.AddField("is_dead", IsDead);

            return json;
        }
    }
}
