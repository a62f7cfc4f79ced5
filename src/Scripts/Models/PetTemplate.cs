/*
 * Builds a pet template from a JSON object. Name, localized name and prefab name are read as
 * strings with string.Empty as their default. Walk speed, run speed, and energy and hunger rates
 * per second are read as floats.
 */
using Tools.WorkWithFiles;
using UnityEngine;

namespace Models
{
    public class PetTemplate : TemplateBase
    {
        public string Name;
        public string LocalizedName;
        public string PrefabName;
       
        public float EnergyPerSecond;
        public float HungerPerSecond;

        public float WalkSpeed;
        public float RunSpeed;
        
        public PetTemplate(JSONObject data)
        {
            Name = MyJsonHelper.GetStringField(data, "name", string.Empty);
            LocalizedName = MyJsonHelper.GetStringField(data, "localized_name", string.Empty);
            PrefabName = MyJsonHelper.GetStringField(data, "prefab", string.Empty);


            WalkSpeed = MyJsonHelper.GetFloatField(data, "walk_speed");
            RunSpeed = MyJsonHelper.GetFloatField(data, "run_speed");
            EnergyPerSecond = MyJsonHelper.GetFloatField(data, "energy_per_second");
            HungerPerSecond = MyJsonHelper.GetFloatField(data, "hunger_per_second");
        }
    }
}
