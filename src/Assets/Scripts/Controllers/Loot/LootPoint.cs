/*
 * Initializes the LootInventoryBox found on this point or its children, if there is one, with the
 * GameManager.
 */
using Models;
using UnityEngine;

namespace Controllers.Loot
{
    public class LootPoint : MonoBehaviour
    {
        public void SpawnLoot(GameManager gameManager)
        {
            var lootBox = GetComponentInChildren<LootInventoryBox>();
            if (lootBox != null)
                lootBox.Init(gameManager);
        }
    }
}
