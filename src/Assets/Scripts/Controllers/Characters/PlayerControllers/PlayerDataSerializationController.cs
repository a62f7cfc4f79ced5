using System;
using System.Collections.Generic;
using Assets.Scripts.Controllers.MainManagers;
using Assets.Scripts.Models.SaveModels;
using Assets.Scripts.Models.SaveModels.Player;

namespace Assets.Scripts.Controllers.Characters.PlayerControllers
{
    /// <summary>
    /// Контроллер для обеспечения функционала сохранения игры
    /// </summary>
    public class PlayerDataSerializationController
    {
        //Ссылка на главный класс
        private MainManagers.LevelManager _levelManager;
        private PlayerViewController _player;

        public PlayerDataSerializationController()
        {
            _levelManager = GameManager.Instance.DataManager.MainGameLogic.LevelManager;
            _player = _levelManager.Player;
        }

        /// <summary>
        /// Метод отдает модель игрока для сохранения
        /// </summary>
        public PlayerSaveModel GetModel()
        {
            PlayerSaveModel playerModel = new PlayerSaveModel();
            // Идентификатор версии сохранения
            playerModel.SaveVersion = 1;
            // Текущее время выхода из игры. Для расчета параметров на старте
            playerModel.LogoutTs = DateTime.Now;
            // Текущая цикличность игрового дня
            playerModel.CurrentCycleTime = _levelManager.WorldEnvironmentController.GameTimeController.GetCurrentCycleTime();
            // Текущий игровой день
            playerModel.CurrentGameDay = _levelManager.WorldEnvironmentController.GameTimeController.GetCurrentGameDay();
            // Время, проведенное в игре
            int timeSpended = (int)DateTime.Now.Subtract(this._player.PlayerStatsController.StartGameTime).TotalSeconds;
            _player.PlayerStatsController.TotalSecondsPlayed += timeSpended; //Увеличиваем значение реальных секунд на текущей сессии
            playerModel.TotalSecondsPlayed = _player.PlayerStatsController.TotalSecondsPlayed; //Сохраняем значение всех секунд, проведенных в игре
            _player.PlayerStatsController.StartGameTime = DateTime.Now; //обнуляем значение начала сессии
            // День, в который был получен последний акидроп
            playerModel.LastAirDropDay = _player.PlayerStatsController.LastAirDropDay;

            // Данные о статистиках
            playerModel.PlayerStats = this._player.PlayerStatsController.LiveStats.GetSaveModel();

            // Данные о незаконченном крафте
            if (_player.CraftController.CurrentCraft != null)
            {
                playerModel.CurrentCraft = _player.CraftController.CurrentCraft.GetSaveModel();
            }

            // Данные о инвентаре
            playerModel.PlayerInventory = this._player.InventoryController.PlayerInventory.GetModel();

            // Данные о выученных чертежах
            playerModel.LearnedBlueprints = new ListItemBaseSaveModel(_player.PlayerStatsController.BlueprintsData.UnlockedItems);
            
            playerModel.PlayerSkills = _levelManager.PlayerSkillsController.GetSaveModel();

            return playerModel;
        }

        /// <summary>
        /// Метод для установки информации в объект из данных сохранения
        /// </summary>
        /// <param name="worldSaveModel"> Информация для установки </param>
        public void RestoreDataFromSaveModel(SaveModel worldSaveModel)
        {
            // Проверяем на корректность данных
            if(worldSaveModel.IsEmpty)
            {
                this._player.SetNewGameData();
                return;
            }

            PlayerSaveModel playerModel = worldSaveModel.PlayerSaveModel;
            _player.PlayerStatsController.RestoreFromSaveModel(playerModel);

            if (worldSaveModel.GlobalWorldSaveModel.PlayerIsDead)
            {
                _player.PlayerStatsController.LiveStats.SetDefaultValues();
            }

            _player.PlayerMovementController.ResetPrevPosition();

            // Востановление инвентаря
            _player.InventoryController.RestoreFromModel(playerModel.PlayerInventory);

            // Восстановление выученных блюпринтов
            List<string> learnedBlueprints = new List<string>();
            if (playerModel.LearnedBlueprints != null && playerModel.LearnedBlueprints.Items != null)
            {
                foreach (ItemBaseSaveModel itemSaveModel in playerModel.LearnedBlueprints.Items)
                {
                    learnedBlueprints.Add(itemSaveModel.ItemName);
                }
            }
            _player.PlayerStatsController.BlueprintsData.SetLearnedBlueprints(learnedBlueprints);

            _levelManager.PlayerSkillsController.RestoreFromSaveModel(playerModel.PlayerSkills);

            _player.CraftController.UpdateUnlockedItem(learnedBlueprints);

            // Осуществляем возможность продолжить крафт или забрать у него итоговый предмет в крафт-процесс
            _player.CraftController.ResumeOldCraft(playerModel.CurrentCraft);
        }
    }
}
