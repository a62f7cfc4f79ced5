/*
 * Tracks player level, experience, free skill points and two named skill sets loaded from the
 * "skills" section of the PlayerStats reference. It subscribes to the event bus when constructed
 * and turns resource mining, finished crafts and kills into experience; crafting also feeds the
 * "craft" progress skill. When experience reaches the current level template's divider, the level
 * rises, rewards are granted, the next template is loaded and both level and experience updates
 * are published. Save and restore copy level, experience, points and skill values, and restore
 * re-reads the level template so thresholds match the restored level.
 */
using System;
using System.Collections.Generic;
using Controllers.InventoryData;
using Controllers.MainManagers;
using Controllers.MainManagers.EventBus;
using Controllers.MainManagers.EventBus.Messages;
using Controllers.World.Base;
using Models;
using Models.PlayerLevel;
using UnityEngine;

namespace Controllers.Characters.PlayerControllers
{
    public class PlayerSkillsController : ISubscriber
    {
        /// <summary>
        /// Keyed by the JSON entry names. Point skill values are saved as int and progress skill
        /// values as float.
        /// </summary>
        public Dictionary<string, PlayerSkill> PointSkills;
        public Dictionary<string, PlayerSkill> ProgressSkills;
        /// <summary>
        /// Template for the current PlayerLevel; it must be reloaded whenever the level changes,
        /// which both IncrementPlayerExperience and RestoreFromSaveModel do.
        /// </summary>
        private LevelTemplate _currentLevelTemplate;
        private Map.GlobalPlayerController _globalPlayer;

        public int PlayerLevel { get; private set; }
        public float PlayerExperience { get; private set; }
        public int FreeSkillPoints { get; private set; }

        public PlayerSkillsController(Map.GlobalPlayerController globalPlayer)
        {
            _globalPlayer = globalPlayer;
            PlayerLevel = 1;
            PlayerExperience = 0;
            FreeSkillPoints = 0;
            // Subscriptions come last, so any message handled by ReceiveMessage finds both skill
            // dictionaries and the level template already set.
            Init();
            _currentLevelTemplate = ModelsManager.ModelsData.LevelsData.GetLevelData(PlayerLevel);
            EventBus.Instance.Subscribe(Topic.OnResourceMining, this);
            EventBus.Instance.Subscribe(Topic.CraftFinished, this);
            EventBus.Instance.Subscribe(Topic.KilledByPlayer, this);
        }

        private void Init()
        {
            JSONObject referenceData = new JSONObject(GameManager.Instance.DataManager.ResourcesManager.ReferencesManager
                .GetReference(GameReferences.ReferencesNames.PlayerStats));
            JSONObject skillsData = referenceData["skills"];
            PointSkills = new Dictionary<string, PlayerSkill>();
            Dictionary<string, JSONObject> pointSkills = Tools.WorkWithFiles.MyJsonHelper.GetDictStringObject(skillsData, "point_skills");
            foreach (KeyValuePair<string, JSONObject> skillData in pointSkills)
            {
                PointSkills.Add(skillData.Key, new PlayerSkill(new PlayerSkillTemplate(skillData.Value)));
            }

            ProgressSkills = new Dictionary<string, PlayerSkill>();
            Dictionary<string, JSONObject> progressSkills = Tools.WorkWithFiles.MyJsonHelper.GetDictStringObject(skillsData, "progress_skill");
            foreach (KeyValuePair<string, JSONObject> skillData in progressSkills)
            {
                ProgressSkills.Add(skillData.Key, new PlayerSkill(new PlayerSkillTemplate(skillData.Value)));
            }
        }

        public Models.SaveModels.Player.PlayerSkillsSaveModel GetSaveModel()
        {
            Models.SaveModels.Player.PlayerSkillsSaveModel retValue = new Models.SaveModels.Player.PlayerSkillsSaveModel();
            retValue.CurrentPlayerLevel = PlayerLevel;
            retValue.Experience = PlayerExperience;
            retValue.FreeSkillPoints = FreeSkillPoints;
            foreach (KeyValuePair<string, PlayerSkill> skillData in PointSkills)
            {
                // Point skill values are truncated when saved, so for example 2.9 is stored as 2.
                retValue.PointSkills[skillData.Key] = (int) skillData.Value.Value;
            }

            foreach (KeyValuePair<string, PlayerSkill> skillData in ProgressSkills)
            {
                retValue.ProgressSkils[skillData.Key] = skillData.Value.Value;
            }

            return retValue;
        }

        /// <summary>
        /// A null save model leaves the constructor defaults in place. Saved skill names missing
        /// from the loaded sets are ignored, and loaded skills absent from the save keep their
        /// current values.
        /// </summary>
        public void RestoreFromSaveModel(Models.SaveModels.Player.PlayerSkillsSaveModel saveModelPlayerSkills)
        {
            if (saveModelPlayerSkills != null)
            {
                PlayerLevel = saveModelPlayerSkills.CurrentPlayerLevel;
                PlayerExperience = saveModelPlayerSkills.Experience;
                FreeSkillPoints = saveModelPlayerSkills.FreeSkillPoints;
                // Reloaded here so GetNextLevelProgress and level-ups use the threshold of the
                // restored level rather than level 1.
                _currentLevelTemplate = ModelsManager.ModelsData.LevelsData.GetLevelData(PlayerLevel);
                if (saveModelPlayerSkills.ProgressSkils.Count > 0)
                {
                    foreach (KeyValuePair<string, float> skillData in saveModelPlayerSkills.ProgressSkils)
                    {
                        PlayerSkill progressSkill;
                        ProgressSkills.TryGetValue(skillData.Key, out progressSkill);
                        if (progressSkill != null)
                        {
                            progressSkill.Value = skillData.Value;
                        }
                    }
                }

                if (saveModelPlayerSkills.PointSkills.Count > 0)
                {
                    foreach (KeyValuePair<string, int> skillData in saveModelPlayerSkills.PointSkills)
                    {
                        PlayerSkill pointSkill;
                        PointSkills.TryGetValue(skillData.Key, out pointSkill);
                        if (pointSkill != null)
                        {
                            pointSkill.Value = skillData.Value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mining gives 1.5 experience per unit of Amount. A finished craft gives 3 per unit, plus
        /// 0.05 per unit to the "craft" progress skill. A kill gives a flat 3. Each branch casts
        /// with as, so it relies on the message class matching its topic.
        /// </summary>
        public void ReceiveMessage(BaseEventBusMessage baseMessage)
        {
            if (baseMessage.MessageType == Topic.OnResourceMining)
            {
                ResourceMiningMessage message = baseMessage as ResourceMiningMessage;
                IncrementPlayerExperience(message.Amount * 1.5f);
            }
            else if (baseMessage.MessageType == Topic.CraftFinished)
            {
                FinishCraftMessage message = baseMessage as FinishCraftMessage;
                IncrementPlayerExperience(message.Amount * 3f);
                IncrementPlayerSkill("craft", message.Amount * 0.05f);
            }
            else if (baseMessage.MessageType == Topic.KilledByPlayer)
            {
                KilledByPlayerMessage message = baseMessage as KilledByPlayerMessage;
                IncrementPlayerExperience(3f);
            }
        }

        /// <summary>
        /// Adds 1 to the named point skill and ignores unknown names. It does not spend
        /// FreeSkillPoints; callers do that separately through RemoveSkillPoints.
        /// </summary>
        public void AddPointToSkill(string skillName)
        {
            if (PointSkills.ContainsKey(skillName))
            {
                PlayerSkill skill = PointSkills[skillName];
                skill.AddExperience(1f);
            }
        }

        /// <summary>
        /// Deducts the points only when enough are available; otherwise the balance is left
        /// unchanged and the method returns false. A count of 0 always succeeds.
        /// </summary>
        public bool RemoveSkillPoints(int count)
        {
            if (FreeSkillPoints >= count)
            {
                FreeSkillPoints -= count;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the share of the current threshold already earned, for example 45 experience
        /// against a divider of 100 gives 0.45. It returns 1 when the levels data reports that no
        /// further level-up is possible.
        /// </summary>
        public float GetNextLevelProgress()
        {
            if (!ModelsManager.ModelsData.LevelsData.CanLevelUp(PlayerLevel))
            {
                return 1;
            }

            return PlayerExperience / _currentLevelTemplate.ExperienceDivider;
        }

        private void IncrementPlayerSkill(string skillName, float exp)
        {
            if (ProgressSkills.ContainsKey(skillName))
            {
                PlayerSkill skill = ProgressSkills[skillName];
                skill.AddExperience(exp);
            }
        }

        /// <summary>
        /// At most one level is gained per call, and any surplus carries over to the next check.
        /// Example: with a divider of 100, experience at 95 plus 20 gives level + 1 and experience
        /// 15. At a level that cannot rise, experience keeps accumulating without limit.
        /// </summary>
        private void IncrementPlayerExperience(float exp = 1f)
        {
            PlayerExperience += exp;
            if (ModelsManager.ModelsData.LevelsData.CanLevelUp(PlayerLevel))
            {
                if (PlayerExperience >= _currentLevelTemplate.ExperienceDivider)
                {
                    PlayerExperience -= _currentLevelTemplate.ExperienceDivider;
                    PlayerLevel += 1;
                    FreeSkillPoints += _currentLevelTemplate.PointsReward;
                    // Points and items come from the template of the level just completed, so they
                    // must be granted before the template is replaced on the next line.
                    _globalPlayer.InboxController.AddToInventory(_currentLevelTemplate.ItemsReward);
                    _currentLevelTemplate = ModelsManager.ModelsData.LevelsData.GetLevelData(PlayerLevel);
                    EventBus.Instance.Publish(Topic.PlayerLevelUpdate, new PlayerLevelUpdateMessage(PlayerLevel));
                }
            }

            // Published on every call, whether or not the level changed.
            EventBus.Instance.Publish(Topic.PlayerExperienceUpdate,
                new PlayerExperienceUpdateMessage(GetNextLevelProgress()));
        }
    }
}
