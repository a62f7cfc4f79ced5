using Assets.Scripts.Models;
using UnityEngine;

namespace Assets.Scripts.Controllers.Loot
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
