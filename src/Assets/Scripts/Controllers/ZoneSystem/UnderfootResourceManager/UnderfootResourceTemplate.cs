/*
 * Immutable description of an underfoot resource: the item name, a maximum spawn count and a
 * cooldown, all fixed by the constructor.
 */
namespace Assets.Scripts.Controllers.World.Spawn
{
    public class UnderfootResourceTemplate
    {
        public UnderfootResourceTemplate(string itemName, int maxCount, float cooldown)
        {
            ItemName = itemName;
            MaxSpawnCount = maxCount;
            Cooldown = cooldown;
        }

        public string ItemName { get; private set; }
        public int MaxSpawnCount { get; private set; }
        public float Cooldown { get; private set; }
    }
}
