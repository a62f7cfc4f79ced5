/*
 * Builds a PlayerSaveModel snapshot from the player's controllers and, in reverse, pushes a world
 * save model back into those controllers. GetModel has a side effect: it folds the time since
 * StartGameTime into TotalSecondsPlayed and restarts that clock. RestoreDataFromSaveModel restores
 * in a fixed order: inventory, stats, blueprints, skills, craft state, and then position. An empty
 * save takes a separate new-game path instead.
 */
using System;
using Models.SaveModels;
using Controllers.InventoryData;
using Controllers.Map;
using Controllers.World.GlobalWorldScripts;
using Models.SaveModels.Player;

namespace Controllers.Characters.PlayerControllers
{
    public class PlayerDataSerializationController
    {
        private GlobalPlayerController _globalPlayer;

        public PlayerDataSerializationController(GlobalPlayerController globalPlayer)
        {
            _globalPlayer = globalPlayer;
        }

        public PlayerSaveModel GetModel()
        {
            var model = new PlayerSaveModel();

            model.SaveVersion = 1;
            model.LogoutTs = DateTime.Now;

            model.CurrentCycleTime = Controllers.World.GameTimeController.Instance.GetCurrentCycleTime();
			model.CurrentGameDay = Controllers.World.GameTimeController.Instance.GetCurrentGameDay();

			PlayerStatsController playerStatsController = _globalPlayer.PlayerStatsController;
			// Whole seconds of the current session, with the fraction truncated by the cast; a
			// session started at 10:00:00 and saved at 10:05:30.7 adds 330.
			int sessionTimeSeconds = (int)(DateTime.Now.Subtract(playerStatsController.StartGameTime)).TotalSeconds;
			playerStatsController.TotalSecondsPlayed += sessionTimeSeconds;

			model.TotalSecondsPlayed = playerStatsController.TotalSecondsPlayed;
			// Restarting the session clock means the next save adds only the time since this one;
			// without this, each save would add the whole session again.
			playerStatsController.StartGameTime = DateTime.Now;

			model.LastAirDropDay = playerStatsController.LastAirDropDay;
			model.IsInsideVehicle = playerStatsController.IsInsideVehicle;
			
			model.PlayerStats = playerStatsController.LiveStats.GetSaveModel();

            // When nothing is being crafted, CurrentCraft stays at its default in the model.
            if (_globalPlayer.CraftController.CurrentCraft != null)
            {
                model.CurrentCraft = _globalPlayer.CraftController.CurrentCraft.GetSaveModel();
            }

			model.PlayerInventory = _globalPlayer.InventoryController.PlayerInventory.GetModel();
            model.LearnedBlueprints = new ListItemBaseSaveModel(playerStatsController.BlueprintsData.UnlockedItems);
            model.PlayerSkills = _globalPlayer.PlayerSkillsController.GetSaveModel();

            return model;
        }

        public void RestoreDataFromSaveModel(SaveModel worldSaveModel)
        {
            // An empty save only sets new-game data; stats, blueprints, skills and position are
            // not read from it.
            if (worldSaveModel.IsEmpty)
            {
                _globalPlayer.SetNewGameData();
                return;
            }

            //ВСЕГДА делать это первым!
            PlayerSaveModel model = worldSaveModel.PlayerSaveModel;
            _globalPlayer.InventoryController.RestoreFromModel(model.PlayerInventory);

            _globalPlayer.PlayerStatsController.RestoreFromSaveModel(model);
            
            // A missing LearnedBlueprints or Items collection yields an empty list, which is still
            // passed on to both the stats and craft controllers.
            var learnedBlueprintes = new System.Collections.Generic.List<string>();
			if (model.LearnedBlueprints != null && model.LearnedBlueprints.Items != null)
			{
				foreach (ItemBaseSaveModel blueprintSaveModel in model.LearnedBlueprints.Items)
				{
                    learnedBlueprintes.Add(blueprintSaveModel.ItemName);
				}
			}
            _globalPlayer.PlayerStatsController.BlueprintsData.SetLearnedBlueprints(learnedBlueprintes);

            _globalPlayer.PlayerSkillsController.RestoreFromSaveModel(model.PlayerSkills);
            // The same name list drives the craft controller's unlocked items, so its state
            // matches BlueprintsData.
            _globalPlayer.CraftController.UpdateUnlockedItem(learnedBlueprintes);

            // Receives the saved craft, which GetModel leaves unset when nothing was crafting.
            _globalPlayer.CraftController.ResumeOldCraft(model.CurrentCraft);

            // Runs after the stats restore because it reads LiveStats.IsDead and may reset those
            // stats.
            RestorePosition(worldSaveModel);
        }

        //Важный момент при сохранениях! При смене сцены ставим позицию игрока таким образом, что он выйдет на локации
        //где после него не будет Void! Позиция из локации не сохраняется в мир, там остается позиция до момента смены сцены
        private void RestorePosition(SaveModel worldSaveModel)
        {
            GlobalWorldController worldController = _globalPlayer.GetWorldController();

            GlobalMapPlace globalMapPlace = worldController.GlobalMapPlaceManager.GetMapPlaceBySceneName(worldSaveModel.GlobalWorldSaveModel.PlayerScene);

            // A player saved as dead gets default stats and is placed at the place's respawn
            // point, keeping the saved rotation; otherwise the saved position is used.
            if (_globalPlayer.PlayerStatsController.LiveStats.IsDead)
            {
                _globalPlayer.PlayerStatsController.LiveStats.SetDefaultValues();
                _globalPlayer.UpdateLocalPosition(globalMapPlace, globalMapPlace.PlaceData.RespawnPosition, worldSaveModel.GlobalWorldSaveModel.PlayerRotation);
            }
            else
            {
                _globalPlayer.UpdateLocalPosition(globalMapPlace, worldSaveModel.GlobalWorldSaveModel.PlayerPosition, worldSaveModel.GlobalWorldSaveModel.PlayerRotation);
            }
        }
    }
}
