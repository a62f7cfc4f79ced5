/*
 * Holds the player's saved state (scene, position, rotation, stats, skills, day clock, inventory,
 * current craft and learned blueprints) and converts it to and from a JSONObject. The JSON
 * constructor reads each value by key through MyJsonHelper and builds the nested save models from
 * their own sub-objects. GetSerializedJson writes the same keys back and hands each nested part to
 * that part's own GetSerializedJson. Both directions must use identical key names for a save to
 * load back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.SaveModels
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
        public bool NeedSpawnLootRocket;

        public string CurrentScene;
        public Vector3 Position;
        public Vector3 Rotation;
        public Dictionary<string, float> Stats;


        public Dictionary<string, float> Skills;
        public CurrentCraftSaveModel CurrentCraft;
        public PlayerInventorySaveModel PlayerInventory;
        public ListItemBaseSaveModel LearnedBlueprints;

        // new player or load from json
        public PlayerSaveModel(JSONObject jsonObj)
        {
            SaveVersion = MyJsonHelper.GetIntField(jsonObj, "SaveVersion", 1);
            OnBed = MyJsonHelper.GetBoolField(jsonObj, "OnBed", false);
            CurrentScene = MyJsonHelper.GetStringField(jsonObj, "CurrentScene", "SmallIsland");
            CurrentCycleTime = MyJsonHelper.GetFloatField(jsonObj, "CurrentCycleTime", 450);
            CurrentGameDay = MyJsonHelper.GetIntField(jsonObj, "CurrentGameDay", 122);
            // Saved values use the round-trip "o" format written by GetSerializedJson. When the
            // key is absent, the fallback is the current time formatted in the current culture,
            // which DateTime.Parse then reads in that same culture.
            LogoutTs = DateTime.Parse(MyJsonHelper.GetStringField(jsonObj, "LogoutTs", DateTime.Now.ToString()));
            TotalSecondsPlayed = MyJsonHelper.GetIntField(jsonObj, "TotalSecondsPlayed", 0);
            LastAirDropDay = MyJsonHelper.GetIntField(jsonObj, "LastAirDropDay", 0);

            Position = MyJsonHelper.GetVector3Field(jsonObj, "Position");
            Rotation = MyJsonHelper.GetVector3Field(jsonObj, "Rotation");
            Stats = MyJsonHelper.GetDictStringFloat(jsonObj, "Stats");
            Skills = MyJsonHelper.GetDictStringFloat(jsonObj, "Skills");
            // The key is "SavedCraft", not the field name, and when it is absent an empty
            // CurrentCraftSaveModel is created. PlayerInventory and LearnedBlueprints below are
            // built from jsonObj entries without any presence check.
            CurrentCraft = !jsonObj.HasField("SavedCraft") ? new CurrentCraftSaveModel() : new CurrentCraftSaveModel(jsonObj["SavedCraft"]);
            PlayerInventory = new PlayerInventorySaveModel(jsonObj["PlayerInventory"]);
            LearnedBlueprints = new ListItemBaseSaveModel(jsonObj["LearnedBlueprints"]);
            NeedSpawnLootRocket = MyJsonHelper.GetBoolField(jsonObj, "NeedSpawnLootRocket", false);
        }

        /// <summary>
        /// Leaves every field at its default, so CurrentCraft, PlayerInventory and
        /// LearnedBlueprints must be assigned before GetSerializedJson, which calls methods on
        /// them.
        /// </summary>
        public PlayerSaveModel()
        {

        }

        public JSONObject GetSerializedJson()
        {
            var ret = new JSONObject();
            ret.AddField("SaveVersion", SaveVersion);
            ret.AddField("OnBed", OnBed);
            ret.AddField("CurrentCycleTime", CurrentCycleTime);
            ret.AddField("CurrentGameDay", CurrentGameDay);
            ret.AddField("LogoutTs", LogoutTs.ToString("o"));
            ret.AddField("TotalSecondsPlayed", TotalSecondsPlayed);
            ret.AddField("LastAirDropDay", LastAirDropDay);
            ret.AddField("NeedSpawnLootRocket", NeedSpawnLootRocket);


            ret.AddField("CurrentScene", CurrentScene);
            MyJsonHelper.AddVector3(ret, Position, "Position");
            MyJsonHelper.AddVector3(ret, Rotation, "Rotation");
            MyJsonHelper.AddDictionaryStringFloat(ret, Stats, "Stats");
            MyJsonHelper.AddDictionaryStringFloat(ret, Skills, "Skills");

            // Written under "SavedCraft" to match the key the JSON constructor checks for.
            ret.AddField("SavedCraft", CurrentCraft.GetSerializedJson());
            ret.AddField("PlayerInventory", PlayerInventory.GetSerializedJson());
            ret.AddField("LearnedBlueprints", LearnedBlueprints.GetSerializedJson());
            return ret;
        }
    }
}
