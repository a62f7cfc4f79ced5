/*
 * Groups the global map's backpack and transport managers behind one object, so the world
 * controller ticks, saves and restores them through single calls. Each call is forwarded to the
 * backpacks manager first and the transport manager second.
 */
using Controllers.World.GlobalWorldScripts.GlobalEntities;
using Models.SaveModels;


namespace Controllers.World.GlobalWorldScripts
{
    public class GlobalEntityManager
    {
        #region MyRegion

        public GlobalEntityManager(GlobalWorldController globalWorldController)
        {
            BackpacksManager = new GlobalBackpacksManager(globalWorldController);
            TransportManager = new GlobalTransportManager(globalWorldController);
        }

        public GlobalTransportManager TransportManager { get; private set; }

        public GlobalBackpacksManager BackpacksManager { get; private set; }
        #endregion

        #region MyRegion

        public void ManualUpdate(float deltaTime)
        {
            BackpacksManager.ManualUpdate(deltaTime);
            TransportManager.ManualUpdate(deltaTime);
        }
        #endregion

        #region Create and Restore

        /// <summary>
        /// Only transport gets defaults here; backpacks are not touched on a new game.
        /// </summary>
        public void CreateDefaultEntities()
        {
            TransportManager.CreateTransportByDefault();
        }

        public void AddToSaveData(GlobalWorldSaveModel worldSaveModel)
        {
            BackpacksManager.AddToSaveData(worldSaveModel);
            TransportManager.AddSaveData(worldSaveModel);
        }

        /// <summary>
        /// Mirrors AddToSaveData, handing the same world save model to both managers in the same
        /// order.
        /// </summary>
        public void RestoreFromSaveData(GlobalWorldSaveModel worldSaveModel)
        {
            BackpacksManager.RestoreFromSaveData(worldSaveModel);
            TransportManager.RestoreFromSaveData(worldSaveModel);
        }

        #endregion
    }
}
