/*
 * Converts a player's saved state between a JSONObject and typed fields. The JSON constructor
 * reads scalar values with fallbacks and hands each nested section to its own save model.
 * GetSerializedJson writes the same keys back, delegating each section to that model's
 * GetSerializedJson. The parameterless constructor leaves every reference field null, so the
 * sections must be assigned before serializing.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Models.SaveModels.TechSaveModels;
using Assets.Scripts.Tools.WorkWithFiles;
using UnityEngine;

namespace Assets.Scripts.Models.SaveModels.Player
{
    public class PlayerSaveModel
    {
        public int SaveVersion;
        public bool OnBed;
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

        public PlayerSaveModel(JSONObject jsonObj)
        {

            // Absent fields fall back to fixed starting values (version 1, cycle time 450, day
            // 122), so an old or partial save still loads.
            SaveVersion = jsonObj.GetIntField("SaveVersion", 1);
            OnBed = jsonObj.GetBoolField("OnBed", false);
            CurrentCycleTime = jsonObj.GetFloatField("CurrentCycleTime", 450f);
            CurrentGameDay = jsonObj.GetIntField("CurrentGameDay", 122);
            // With no stored timestamp, the current time is formatted and parsed back, so the
            // logout time becomes the moment of loading. Stored values are written in the
            // round-trip "o" format by GetSerializedJson.
            LogoutTs = DateTime.Parse(jsonObj.GetStringField("LogoutTs", DateTime.Now.ToString()));
            TotalSecondsPlayed = jsonObj.GetIntField("TotalSecondsPlayed", 0);
            LastAirDropDay = jsonObj.GetIntField("LastAirDropDay", 0);

            PlayerStats = new PlayerStatsSaveModel(jsonObj["PlayerStats"]);
            // The craft section is optional: CurrentCraft stays null when it is absent, and
            // GetSerializedJson skips a null craft, so a save without it round-trips unchanged.
            if (jsonObj.HasField("SavedCraft"))
            {
                CurrentCraft = new CurrentCraftSaveModel(jsonObj["SavedCraft"]);
            }
            PlayerInventory = new PlayerInventorySaveModel(jsonObj["PlayerInventory"]);
            if (jsonObj.HasField("UnlockedItems"))
            {
                // Stored under the key UnlockedItems. A missing key yields an empty list, so
                // LearnedBlueprints is never null after loading and GetSerializedJson can use it
                // directly.
                LearnedBlueprints = new ListItemBaseSaveModel(jsonObj["UnlockedItems"]);
            }
            else
            {
                LearnedBlueprints = new ListItemBaseSaveModel(new List<string>());
            }
            PlayerSkills = new PlayerSkillsSaveModel(jsonObj["PlayerSkills"]);
        }

        public PlayerSaveModel()
        {
        }

        public JSONObject GetSerializedJson()
        {
            JSONObject jsonObject = new JSONObject();
            jsonObject.AddField("SaveVersion", SaveVersion);
            jsonObject.AddField("OnBed", OnBed);
            jsonObject.AddField("CurrentCycleTime", CurrentCycleTime);
            jsonObject.AddField("CurrentGameDay", CurrentGameDay);
            jsonObject.AddField("LogoutTs", LogoutTs.ToString("o"));
            jsonObject.AddField("TotalSecondsPlayed", TotalSecondsPlayed);
            jsonObject.AddField("LastAirDropDay", LastAirDropDay);
            jsonObject.AddField("PlayerStats", PlayerStats.GetSerializedJson());
            if (CurrentCraft != null) jsonObject.AddField("SavedCraft", CurrentCraft.GetSerializedJson());
            jsonObject.AddField("PlayerInventory", PlayerInventory.GetSerializedJson());
            jsonObject.AddField("UnlockedItems", LearnedBlueprints.GetSerializedJson());
            jsonObject.AddField("PlayerSkills", PlayerSkills.GetSerializedJson());

            return jsonObject;
        }
    }
}
