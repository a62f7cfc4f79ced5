/*
 * Level-scoped manager that stores the GameManager and creates a child carrier object under its
 * transform on Initialize; its save hook adds nothing to the scene save model.
 */
using Controllers.MainManagers;
using Models.SaveModels;
using UnityEngine;


namespace Controllers.World
{
    public class LevelGameLogicManager : MonoBehaviour
    {
        private GameManager _gameManager;
        private GameObject _scriptsCarrierGo;

        public void Initialize(GameManager gameManager)
        {
            _gameManager = gameManager;
           _scriptsCarrierGo = AssetResourcesManager.CreateEmptyGameObject("LevelGameLogicManagerScripts", transform);
        }

        #region Save Data

        public void AddDataToSaveModel(SceneSaveModel sceneSaveModel)
        {

        }
        #endregion
    }
}
