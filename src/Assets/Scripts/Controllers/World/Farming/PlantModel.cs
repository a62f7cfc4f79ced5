/*
 * Growth data of one plant kind, read once from a JSON entry. The plant name comes from the
 * caller, and every other field is read from a named field of the JSON.
 */
using UnityEngine;

namespace Controllers.World.Farming
{
    public class PlantModel
    {
        public string PlantName;
        public string LocalizedPlantName;
        public bool IsSingle = false;
        public Vector3 StartSize;
        public Vector3 EndSize;
        public float HoursToGrow;
        public string SeedItemName;
        public string FinalItemName;
        public int FinalItemAmount;
        
        public PlantModel(JSONObject json, string plantName)
        {
            PlantName = plantName;
            LocalizedPlantName = json.GetField("localized_name").str;
            IsSingle = json.GetField("is_single").b;
            StartSize = Tools.WorkWithFiles.MyJsonHelper.GetVector3Field(json, "start_size");
            EndSize = Tools.WorkWithFiles.MyJsonHelper.GetVector3Field(json, "end_size");
            // Growth time is given in game hours; the JSON number field is read as a float.
            HoursToGrow = json.GetField("hours_to_grow").n;
            SeedItemName = json.GetField("seed_item_name").str;
            FinalItemName = json.GetField("final_item_name").str;
            // The JSON number is a float, and the cast truncates it toward zero, so 2.9 gives 2.
            FinalItemAmount = (int) json.GetField("final_item_amount").n;
        }
    }
}
