/*
 * World-level save state: where the player is and in which scene or transport, whether they are
 * dead, the last vehicle spawn scheme, vehicle states, destroyed vehicle ids, journeys in progress
 * and dropped player bags. The JSON constructor reads each field with a default and builds nested
 * models for the three lists of objects. GetSerializedJson writes the same keys and skips any list
 * that is null. Loading such a save gives empty object lists rather than null, while
 * DestroyedVehicles takes whatever MyJsonHelper.GetListStringField returns.
 */
using System;
using System.Collections.Generic;
using Models.SaveModels.Player;
using Models.SaveModels.Transport;
using Tools.WorkWithFiles;
using UnityEngine;

namespace Models.SaveModels
{
    public class GlobalWorldSaveModel
    {
        public Vector3 PlayerPosition;
        public Vector3 PlayerRotation;
        public string PlayerScene;
        public bool PlayerIsDead;
        public string PlayerTransport;
        public string LastVehiclesSpawnScheme;
        public List<GlobalVehicleSaveModel> TransportModels;
        public List<string> DestroyedVehicles;
        public List<MapTravelSaveModel> CurrentTravels;
        public List<PlayerWorldBagSaveModel> PlayerBags;

        public GlobalWorldSaveModel()
        {
        }

        /// <summary>
        /// A null argument leaves all fields at their defaults, including null lists.
        /// </summary>
        public GlobalWorldSaveModel(JSONObject saveData)
        {
            if (saveData != null)
            {
                PlayerScene = MyJsonHelper.GetStringField(saveData, "PlayerScene",
                    string.Empty);
                PlayerTransport = MyJsonHelper.GetStringField(saveData, "PlayerTransport",
                    string.Empty);
                PlayerPosition = MyJsonHelper.GetVector3Field(saveData, "PlayerPosition");
                PlayerRotation = MyJsonHelper.GetVector3Field(saveData, "PlayerRotation");
                // Uses the helper's default when the field is absent.
                PlayerIsDead = MyJsonHelper.GetBoolField(saveData, "PlayerIsDead");
                DestroyedVehicles = MyJsonHelper.GetListStringField(saveData, "DestroyedVehicles");
                LastVehiclesSpawnScheme = MyJsonHelper.GetStringField(saveData, "LastVehiclesSpawnScheme", string.Empty);
                // All three object lists are created here even when their field is missing, so
                // code can iterate them after loading.
                TransportModels = new List<GlobalVehicleSaveModel>();
                if (saveData.HasField("Transports"))
                {
                    // Each array element is passed to GlobalVehicleSaveModel unchanged.
                    foreach (JSONObject transportData in saveData["Transports"].list)
                    {
                        var transportSaveModel = new GlobalVehicleSaveModel(transportData);
                        if (transportSaveModel != null)
                        {
                            TransportModels.Add(transportSaveModel);
                        }
                    }
                }

                CurrentTravels = new List<MapTravelSaveModel>();
                if (saveData.HasField("CurrentTravels"))
                {
                    foreach (JSONObject travelData in saveData["CurrentTravels"].list)
                    {
                        // Each element is parsed by MapTravelSaveModel, which requires a
                        // "startTime" string.
                        CurrentTravels.Add(new MapTravelSaveModel(travelData));
                    }
                }

                PlayerBags = new List<PlayerWorldBagSaveModel>();
                if (saveData.HasField("PlayerBags"))
                {
                    foreach (JSONObject playerBag in saveData["PlayerBags"].list)
                    {
                        // Bags are restored in their saved order.
                        PlayerBags.Add(new PlayerWorldBagSaveModel(playerBag));
                    }
                }
            }
        }

        public JSONObject GetSerializedJson()
        {
            var json = new JSONObject();
            json.AddField("PlayerScene", PlayerScene);
            json.AddField("PlayerTransport", PlayerTransport);
            MyJsonHelper.AddVector3(json, PlayerPosition, "PlayerPosition");
            MyJsonHelper.AddVector3(json, PlayerRotation, "PlayerRotation");
            json.AddField("PlayerIsDead", PlayerIsDead);
            json.AddField("LastVehiclesSpawnScheme", LastVehiclesSpawnScheme);
            // A null list writes no field at all, so on load DestroyedVehicles takes the helper's
            // default.
            if (DestroyedVehicles != null)
            {
                MyJsonHelper.AddListString(json, DestroyedVehicles, "DestroyedVehicles");
            }

            // Lists are written as arrays so that the loader's .list iteration can read them.
            if (TransportModels != null)
            {
                var transportsJson = new JSONObject(JSONObject.Type.ARRAY);
                foreach (var transportModel in TransportModels)
                {
                    transportsJson.Add(transportModel.GetSerializedJson());
                }

                json.AddField("Transports", transportsJson);
            }

            // Same rule as for transports: a null list writes no field, which loads back as an
            // empty list.
            if (CurrentTravels != null)
            {
                var travelsJson = new JSONObject(JSONObject.Type.ARRAY);
                foreach (var travelModel in CurrentTravels)
                {
                    travelsJson.Add(travelModel.GetSerializedJson());
                }

                json.AddField("CurrentTravels", travelsJson);
            }

            // Same null-skip pattern, applied to the player bags.
            if (PlayerBags != null)
            {
                var playerBagsJson = new JSONObject(JSONObject.Type.ARRAY);
                foreach (var playerBag in PlayerBags)
                {
                    playerBagsJson.Add(playerBag.GetSerializedJson());
                }

                json.AddField("PlayerBags", playerBagsJson);
            }

            return json;
        }
    }

}
