/*
 * Reads one animal's definition from JSON: names, prefab and sound keys, combat and movement
 * numbers, and a list of reward entries. Missing string fields become empty. Float fields take
 * MyJsonHelper's default when absent.
 */
using Assets.Scripts.Controllers.World.Spawn;
using Assets.Scripts.Tools.WorkWithFiles;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Models
{
    public class AnimalTemplate
    {
        public AnimalTemplate(JSONObject json)
        {
            AnimalName = MyJsonHelper.GetStringField(json, "animal_name", string.Empty);
            AnimalNameLocalized = MyJsonHelper.GetStringField(json, "animal_name_localized", string.Empty);
            AnimalPrefab = MyJsonHelper.GetStringField(json, "animal_prefab", string.Empty);
            AttackSound = MyJsonHelper.GetStringField(json, "sound_attack", string.Empty);
            DeadSound = MyJsonHelper.GetStringField(json, "sound_dead", string.Empty);
            HealthPoints = MyJsonHelper.GetFloatField(json, "points_health");
            AttackPoints = MyJsonHelper.GetFloatField(json, "points_attack");
            AttackAnimationTime = MyJsonHelper.GetFloatField(json, "attack_animation_time");
            WalkSpeed = MyJsonHelper.GetFloatField(json, "speed_walk");
            RunSpeed = MyJsonHelper.GetFloatField(json, "speed_run");
            AttackDistance = MyJsonHelper.GetFloatField(json, "attack_distance");
            // Stored squared so it can be compared with squared distances without a square root:
            // 2.5 gives 6.25. It is set only here, so changing AttackDistance later does not
            // update it.
            AttackDistanceSqr = AttackDistance * AttackDistance;
            DeadReward = new List<ItemRewardModel>();
            // The JSON must contain an "items" array. Each entry becomes one ItemRewardModel, in
            // the same order.
            foreach (JSONObject rewardJson in json["items"].list)
            {
                DeadReward.Add(new ItemRewardModel(rewardJson));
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
