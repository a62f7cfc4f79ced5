/*
 * Creates a child object named ItemCreationManagerScripts that carries the WorldItemObjectCreator,
 * exposes that creator, and tears both down together.
 */
using Controllers.MainManagers;
using Models.MultiplayerWorld;
using UnityEngine;


namespace Controllers.World
{
    public class ItemCreationManager : MonoBehaviour
    {
        private GameObject _scriptsCarrierGo;
        public WorldItemObjectCreator WorldItemObjectCreator { get; private set; }
        #region Initialization

        public void Initialize()
        {
            _scriptsCarrierGo = AssetResourcesManager.CreateEmptyGameObject("ItemCreationManagerScripts", transform);
            WorldItemObjectCreator = _scriptsCarrierGo.AddComponent<WorldItemObjectCreator>();
            WorldItemObjectCreator.Initialize();
        }
        #endregion

        /// <summary>
        /// Lets the creator clean up first if Initialize ran, then destroys this object and with it
        /// the child carrier.
        /// </summary>
        public void ManualDestroy()
        {
            if (WorldItemObjectCreator != null)
            {
                WorldItemObjectCreator.ManualDestroy();
            }
            Destroy(gameObject);
        }
    }
}
