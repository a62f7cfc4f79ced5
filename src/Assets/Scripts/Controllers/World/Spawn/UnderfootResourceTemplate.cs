/*
 * Immutable settings for one underfoot resource: the item name, the most that may be available at
 * once, and the seconds needed to regrow one unit.
 */
namespace Controllers.World.Spawn
{
	public class UnderfootResourceTemplate
	{
		public string ItemName { get; private set; }
		
		public int MaxSpawnCount { get; private set; }

		public float Cooldown { get; private set; }

		public UnderfootResourceTemplate(string itemName, int maxCount, float cooldown)
		{
			ItemName = itemName;
			MaxSpawnCount = maxCount;
			Cooldown = cooldown;
		}
	}
}
