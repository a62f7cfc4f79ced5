using Assets.Scripts.Controllers.MainManagers;
using Assets.Scripts.Controllers.MainManagers.EventBus;
using Assets.Scripts.Controllers.MainManagers.EventBus.Messages;
using Assets.Scripts.Models;
using Assets.Scripts.Models.PlayerLevel;
using Assets.Scripts.Models.SaveModels.Player;
using Assets.Scripts.Tools.WorkWithFiles;

using System.Collections.Generic;

namespace Assets.Scripts.Controllers.Characters.PlayerControllers
{
    /// <summary>
    /// Контроллер уровней игрока 
    /// </summary>
    public class PlayerSkillsController : ISubscriber
    {
        /// <summary>
        /// Current player level
        /// </summary>
        public int PlayerLevel { get; private set; }

        /// <summary>
        /// Player current experience [0:1] 
        /// </summary>
        public float PlayerExperience { get; private set; }

        /// <summary>
        /// Free skill points
        /// </summary>
        public int FreeSkillPoints { get; private set; }

        /// <summary>
        /// Point skills data model
        /// </summary>
        public Dictionary<string, PlayerSkill> PointSkills;

        /// <summary>
        /// Progress skills data model
        /// </summary>
        public Dictionary<string, PlayerSkill> ProgressSkills;

        /// <summary>
        /// Player current level template
        /// </summary>
        LevelTemplate _currentLevelTemplate;

        public PlayerSkillsController()
        {
            PlayerLevel = 1;
            PlayerExperience = 0;
            FreeSkillPoints = 0;
            Init();

            _currentLevelTemplate = ModelsManager.ModelsData.LevelsData.GetLevelData(PlayerLevel);

            EventBus.EventBus.Instance.Subscribe(Topic.OnResourceMining, this);//  Подписка на получение опыта от добычи ресурсов
            EventBus.EventBus.Instance.Subscribe(Topic.CraftFinished, this);//  Подписка на получение опыта от крафта
        }

        /// <summary>
        /// Init skills from references
        /// </summary>
        private void Init()
        {
            JSONObject jsonSkillsObject = new JSONObject(GameManager.Instance.DataManager.ResourcesManager.ReferencesManager.GetReference(Assets.Scripts.Controllers.MainManagers.GameReferences.ReferencesNames.PlayerStats))["skills"];
            PointSkills = new Dictionary<string, PlayerSkill>();
            Dictionary<string, JSONObject> resultJsonPointSkillsObj = MyJsonHelper.GetDictStringObject(jsonSkillsObject, "point_skills");

            foreach (KeyValuePair<string, JSONObject> skillJson in resultJsonPointSkillsObj)
            {
                PointSkills.Add(skillJson.Key, new PlayerSkill(new PlayerSkillTemplate(skillJson.Value), 0));
            }

            ProgressSkills = new Dictionary<string, PlayerSkill>();
            {
                Dictionary<string, JSONObject> resultJsonProgressSkillsObj = MyJsonHelper.GetDictStringObject(jsonSkillsObject, "progress_skill");
                foreach (KeyValuePair<string, JSONObject> skillJson in resultJsonProgressSkillsObj)
                {
                    ProgressSkills.Add(skillJson.Key, new PlayerSkill(new PlayerSkillTemplate(skillJson.Value), 0));
                }
            }
        }

        /// <summary>
        /// Get model for serialization
        /// </summary>
        /// <returns>PlayerSkillSaveModel</returns>
        public PlayerSkillsSaveModel GetSaveModel()
        {
            PlayerSkillsSaveModel saveModel = new PlayerSkillsSaveModel();

            saveModel.CurrentPlayerLevel = PlayerLevel;
            saveModel.Experience = PlayerExperience;
            saveModel.FreeSkillPoints = FreeSkillPoints;

            foreach (KeyValuePair<string, PlayerSkill> pair in PointSkills)
            {
                saveModel.PointSkills[pair.Key] = (int)pair.Value.Value;
            }

            foreach (KeyValuePair<string, PlayerSkill> pair in ProgressSkills)
            {
                saveModel.ProgressSkils[pair.Key] = pair.Value.Value;
            }
           
            return saveModel;
        }

        /// <summary>
        /// Restoring of skills from save
        /// </summary>
        /// <param name="saveModelPlayerSkills">PlayerSkillSaveModel</param>
        public void RestoreFromSaveModel(PlayerSkillsSaveModel saveModelPlayerSkills)
        {
            //Check empty save model
            if (saveModelPlayerSkills != null)
            {
                PlayerLevel = saveModelPlayerSkills.CurrentPlayerLevel;
                PlayerExperience = saveModelPlayerSkills.Experience;
                FreeSkillPoints = saveModelPlayerSkills.FreeSkillPoints;

                // Restore current player level template 
                _currentLevelTemplate = ModelsManager.ModelsData.LevelsData.GetLevelData(PlayerLevel);

                if (saveModelPlayerSkills.ProgressSkils.Count > 0)
                {
                    foreach (KeyValuePair<string, float> item in saveModelPlayerSkills.ProgressSkils)
                    {
                        PlayerSkill currentSkill;
                        ProgressSkills.TryGetValue(item.Key, out currentSkill);
                        if (currentSkill != null)
                        {
                            currentSkill.Value = item.Value;
                        }
                    }
                }

                if (saveModelPlayerSkills.PointSkills.Count > 0)
                {
                    foreach (KeyValuePair<string, int> item in saveModelPlayerSkills.PointSkills)
                    {
                        PlayerSkill currentSkill;
                        PointSkills.TryGetValue(item.Key, out currentSkill);
                        if (currentSkill != null)
                        {
                            currentSkill.Value = item.Value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Обработка входящих сообщений
        /// </summary>
        /// <param name="baseMessage">Base message - all messages can convert to this</param>
        public void ReceiveMessage(BaseEventBusMessage baseMessage)
        {
            // Обработка сообщений о получении нового ресурса
            if (baseMessage.MessageType == Topic.OnResourceMining)
            {
                ResourceMiningMessage message = baseMessage as ResourceMiningMessage;
                IncrementPlayerExperience(message.Amount * 1.8f);
            }
            else if (baseMessage.MessageType == Topic.CraftFinished) // Обработка сообщений о завершении крафта
            {
                FinishCraftMessage message = baseMessage as FinishCraftMessage;
                IncrementPlayerExperience(message.Amount * 6);
                IncrementPlayerSkill("craft", message.Amount*0.05f);
            }
        }

        /// <summary>
        /// Mehtod applies skill point to certain skill
        /// </summary>
        /// <param name="skillName">Skill name</param>
        public void AddPointToSkill(string skillName)
        {
            if (PointSkills.ContainsKey(skillName))
            {
                PlayerSkill pointSkill = PointSkills[skillName];
                pointSkill.AddExperience(1);
            }
        }

        /// <summary>
        /// Method removes skill points from current balance
        /// </summary>
        /// <param name="count">Amount of skill points</param>
        /// <returns>Flag of success</returns>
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
        /// Method calculates granular value of experience to processbar [0:1]
        /// </summary>
        public float GetNextLevelProgress()
        {
            if (!ModelsManager.ModelsData.LevelsData.CanLevelUp(PlayerLevel))
            {
                return 1f;
            }
            return PlayerExperience / _currentLevelTemplate.ExperienceDivider;
        }

        /// <summary>
        /// Method applies some amount to certain skill
        /// </summary>
        /// <param name="skillName">Skill name</param>
        private void IncrementPlayerSkill(string skillName, float exp)
        {
            if (ProgressSkills.ContainsKey(skillName))
            {
                PlayerSkill progressSkill = ProgressSkills[skillName];
                progressSkill.AddExperience(exp);
            }
        }

        private void IncrementPlayerExperience(float exp = 1.0f)
        {
            PlayerExperience += exp;

            if (ModelsManager.ModelsData.LevelsData.CanLevelUp(PlayerLevel) && PlayerExperience >= _currentLevelTemplate.ExperienceDivider)
            {
                //Calculation diffrence for correct next level experience value
                PlayerExperience -= _currentLevelTemplate.ExperienceDivider;
                //Apply new level
                PlayerLevel += 1;
                //Give free skill points for next level
                FreeSkillPoints += _currentLevelTemplate.PointsReward;
                //Give present for new level if exists
                GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player.InboxController.AddToInventory(_currentLevelTemplate.ItemsReward);

                //Load next level template
                _currentLevelTemplate = ModelsManager.ModelsData.LevelsData.GetLevelData(PlayerLevel);

                //Notify someone about was leveled up
                EventBus.EventBus.Instance.Publish(Topic.PlayerLevelUpdate, new PlayerLevelUpdateMessage(PlayerLevel));
            }

            //Notify someone about change player experience
            EventBus.EventBus.Instance.Publish(Topic.PlayerExperienceUpdate, new PlayerExperienceUpdateMessage(GetNextLevelProgress()));
        }
    }
}
