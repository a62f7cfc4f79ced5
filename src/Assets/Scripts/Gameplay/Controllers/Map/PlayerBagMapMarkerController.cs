/*
 * Represents a player's dropped bag on the map. Initialize builds a new save model from the scene,
 * position and items, and SetModel restores one from a save. Both paths set a remaining lifetime.
 * ManualUpdate counts that lifetime down and, once it reaches zero, asks the global world
 * controller to queue the bag's removal by id. Initialize or SetModel must run before BagId,
 * GetModel or ManualUpdate are used.
 */
using System;
using System.Collections.Generic;
using Controllers.World.Base;
using Models.SaveModels;
using Models.SaveModels.Player;
using UnityEngine;

namespace Controllers.Map
{
    public class PlayerBagMapMarkerController : MonoBehaviour
    {
        // ID cached in _saveModel
        
        private PlayerWorldBagSaveModel _saveModel;

        public string SceneName { get; private set; }

        public string BagId => _saveModel.BagId;
        
        private float _timeLeft;
        
        /// <summary>
        /// Lifetime in seconds, which is 30 minutes.
        /// </summary>
        private const float MAX_LIFE_TIME = 1800f;

        public void Initialize(string sceneName, Vector3 position, List<ItemHolder> items)
        {
            SceneName = sceneName;

            _saveModel = new PlayerWorldBagSaveModel();
            _saveModel.PlaceTime = DateTime.Now;
            
            _saveModel.BagId = GenerateId();
            _saveModel.SceneName = sceneName;
            _saveModel.Position = position;

            _saveModel.SavedItems = new List<ItemHolderSaveModel>();
            foreach (ItemHolder item in items)
            {
                _saveModel.SavedItems.Add(item.GetModel());
            }

            _timeLeft = MAX_LIFE_TIME;
        }
        
        public void SetModel(PlayerWorldBagSaveModel saveModel)
        {
            _saveModel = saveModel;
            SceneName = saveModel.SceneName;

            // Remaining time comes from the saved placement time. A bag placed 600 s ago gets 1200
            // s; one older than 1800 s gets a negative value and is queued on the next
            // ManualUpdate.
            _timeLeft = (float)(MAX_LIFE_TIME - DateTime.Now.Subtract(saveModel.PlaceTime).TotalSeconds);
        }

        public PlayerWorldBagSaveModel GetModel() => _saveModel;
        
        public void ManualUpdate(float delta)
        {
            _timeLeft -= delta;
            
            // Each call made while the time is at or below zero queues the id again.
            if (_timeLeft <= 0)
            {
                GameManager.Instance.DataManager.MainGameLogic.GlobalWorldController.AddBagIdToRemoveQueue(_saveModel.BagId);
            }
        }

        private string GenerateId()
        {
            // Joins the tick count and a random 0–999 suffix as text, so ticks 100 with suffix 42
            // give "10042".
            return DateTime.UtcNow.Ticks + UnityEngine.Random.Range(0, 1000).ToString();
        }
    }
}
