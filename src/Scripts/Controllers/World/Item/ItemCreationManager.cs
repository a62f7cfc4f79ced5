/*
 * Builds a child carrier object and attaches a WorldItemObjectCreator to it. Other code reaches
 * that creator through this manager's property.
 */
using Assets.Scripts.Models.MultiplayerWorld;
using UnityEngine;

namespace Assets.Scripts.Controllers.World
{
    public class ItemCreationManager:MonoBehaviour
    {
        private GameObject _scriptsCarrierGo;

        public WorldItemObjectCreator WorldItemObjectCreator { get; private set; }

        public void Initialize()
        {
            _scriptsCarrierGo = AssetResourcesManager.CreateEmptyGameObject("ItemCreationManagerScripts", transform);
            // The property stays null until Initialize runs, so callers must initialize this
            // manager first.
            WorldItemObjectCreator = _scriptsCarrierGo.AddComponent<WorldItemObjectCreator>();
            WorldItemObjectCreator.Initialize();
        }
    }
}
