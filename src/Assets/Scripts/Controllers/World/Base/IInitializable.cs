namespace Controllers.World.Base
{
    // A world object that is set up by the game after it is created.
    public interface IInitializable
    {
        /// <summary>
        /// SpawnPoolController calls it on each newly instantiated resource producer.
        /// </summary>
        void Init(GameManager gameManager);
    }
}
