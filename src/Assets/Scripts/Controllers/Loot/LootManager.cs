/*
 * Collects every LootZone under this object once at Init and passes the GameManager to each.
 * SpawnLoot then lets each zone decide from the player's distance whether its points are shown.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Controllers.Loot
{
    public class LootManager : MonoBehaviour
    {
        private GameManager _gameManager;

        public List<LootZone> LootZones { get; set; } 

        public void Init(GameManager gameManager)
        {
            _gameManager = gameManager;
            LootZones = new List<LootZone>(GetComponentsInChildren<LootZone>());
            foreach (var lootZone in LootZones)
            {
                lootZone.Init(_gameManager);
            }
        }

        /// <summary>
        /// Init must have run first, or LootZones is null.
        /// </summary>
        public void SpawnLoot()
        {
            foreach (var lootZone in LootZones)
            {
                lootZone.CheckPlayer();
            }
        }
    }
}
