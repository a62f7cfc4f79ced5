/*
 * Stores the GameManager and creates a child carrier object under this transform when Initialize
 * is called.
 */
using Assets.Scripts.Models.SaveModels;
using UnityEngine;

namespace Assets.Scripts.Controllers.World
{
    public class LevelGameLogicManager : MonoBehaviour
    {
        private GameObject _scriptsCarrierGo;
        private GameManager _gameManager;

        public void Initialize(GameManager gameManager)
        {
            _gameManager = gameManager;
            // The carrier is parented to this object, so it is destroyed along with it.
            _scriptsCarrierGo = AssetResourcesManager.CreateEmptyGameObject("LevelGameLogicManagerScripts", transform);
        }

        public void AddDataToSaveModel(SceneSaveModel sceneSaveModel)
        {
        }
    }
}
