namespace Controllers.World.Spawn
{
    /// <summary>
    /// A place of a spawn zone that the space partitioning fills when its cluster comes near the player
    /// and empties when the cluster goes away.
    /// </summary>
    public interface ISpawnPlacer
    {
        void SpawnObject();

        void RemoveObject();

        void ManualUpdate(float deltaTime);
    }
}
