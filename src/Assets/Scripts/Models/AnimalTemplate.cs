/*
 * Reads an animal's name, prefab, sounds, combat and movement stats, and death rewards from one
 * JSON object. Missing string fields default to empty and missing number fields to 0. The squared
 * attack distance is worked out once here.
 */
using System.Collections.Generic;
using Controllers.World.Spawn;
using Tools.WorkWithFiles;

namespace Models
{
    public class AnimalTemplate
    {
        public AnimalTemplate(JSONObject json)
        {
            AnimalName = MyJsonHelper.GetStringField(json, "animal_name", string.Empty);
            AnimalNameLocalized= MyJsonHelper.GetStringField(json, "animal_name_localized", string.Empty);
            AnimalPrefab = MyJsonHelper.GetStringField(json, "animal_prefab", string.Empty);
            AttackSound = MyJsonHelper.GetStringField(json, "sound_attack", string.Empty);
            DeadSound = MyJsonHelper.GetStringField(json, "sound_dead", string.Empty);
            HealthPoints = MyJsonHelper.GetFloatField(json, "points_health", 0);
            AttackPoints = MyJsonHelper.GetFloatField(json, "points_attack", 0);
            AttackAnimationTime = MyJsonHelper.GetFloatField(json, "attack_animation_time", 0);
            WalkSpeed = MyJsonHelper.GetFloatField(json, "speed_walk", 0);
            RunSpeed = MyJsonHelper.GetFloatField(json, "speed_run", 0);
            AttackDistance = MyJsonHelper.GetFloatField(json, "attack_distance", 0);
            // Precomputed so that range checks can compare squared distances; an attack distance
            // of 2.5 gives 6.25.
            AttackDistanceSqr = AttackDistance * AttackDistance;

            DeadReward = new List<ItemRewardModel>();
            // Each entry of the "items" array becomes one reward, in array order.
            foreach (JSONObject item in json["items"].list)
            {
                DeadReward.Add(new ItemRewardModel(item));
            }
        }

        public string AnimalName { get; set; }
        public string AnimalNameLocalized { get; set; }
        public string AnimalPrefab { get; set; }
        public string AttackSound { get; set; }
        public string DeadSound { get; set; }
        public float HealthPoints { get; set; }
        public float AttackPoints { get; set; }
        public float AttackAnimationTime { get; set; }
        public float WalkSpeed { get; set; }
        public float RunSpeed { get; set; }
        public float AttackDistance { get; set; }
        public float AttackDistanceSqr { get; set; }
        public List<ItemRewardModel> DeadReward { get; set; }
    }


}
