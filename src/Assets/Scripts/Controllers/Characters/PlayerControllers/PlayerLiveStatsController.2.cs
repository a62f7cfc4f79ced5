using Assets.Scripts.Controllers.MainManagers;
using Assets.Scripts.Controllers.MainManagers.GameReferences;
using Assets.Scripts.Models;
using Assets.Scripts.Models.Items;
using Assets.Scripts.Models.PlayerStats;
using Assets.Scripts.Models.SaveModels.Player;

using System;

using UnityEngine;

namespace Assets.Scripts.Controllers.Characters.PlayerControllers
{
    /// <summary>
    /// Контроллер отвечающий за функционал уровня жизни игрока
    /// </summary>
    public class PlayerLiveStatsController
    {
        public PlayerStatChanging Health;
        public PlayerStatChanging Hunger;
        public PlayerStatChanging Thirst;
        public PlayerStatChanging Energy;
        public PlayerStatChanging O2Level;

        /// <summary>
        /// Флаг содержащий информацию о том, мертв игрок, или нет
        /// </summary>
        public bool IsDead { get; set; }

        /// <summary>
        /// Конструктор объекта
        /// </summary>
        public PlayerLiveStatsController()
        {
            JSONObject json = new JSONObject(GameManager.Instance.DataManager.ResourcesManager.ReferencesManager.GetReference(ReferencesNames.PlayerStats));
            JSONObject statsJson = json["main_stats"];
            Health = new PlayerStatChanging("Health", statsJson);
            Hunger = new PlayerStatChanging("Hunger", statsJson);
            Thirst = new PlayerStatChanging("Thirst", statsJson);
            Energy = new PlayerStatChanging("Energy", statsJson);
            O2Level = new PlayerStatChanging("O2Level", statsJson);
        }

        /// <summary>
        /// Обновление состояния статов игрока в кадре игры
        /// </summary>
        /// <param name="deltaTime"> Интервал секунд, в течение которых статы игрока не обновлялись </param>
        /// <param name="isUnderWater"> Находится ли сейчас игрок под водой </param>
        public void ManualUpdate(float deltaTime, bool isUnderWater)
        {
            Energy.UpdateOnTime(deltaTime);
            Hunger.UpdateOnTime(deltaTime);
            Thirst.UpdateOnTime(deltaTime);

            // Находится ли игрок под водой
            if (isUnderWater)
            {
                // Попал под воду, переключаем стат уровня кислорода
                if (O2Level.CurrentValue > 0)
                {
                    O2Level.CurrentValue -= deltaTime * 4;
                }
                else
                {
                    O2Level.CurrentValue = 0;
                }
            }
            else
            {
                if (O2Level.CurrentValue < 100)
                {
                    O2Level.CurrentValue += deltaTime * 8;
                }
                else
                {
                    O2Level.CurrentValue = 100;
                }
            }

            if (Hunger.CurrentValue <= 0)
            {
                //Если стат голода на нуле, то стат здоровья падает со скоростью максимального количества жизни за 10 минут
                Health.CurrentValue -= deltaTime * Health.MaxValue * 0.1f / 60;
            }
            
            if (Thirst.CurrentValue <= 0)
            {
                //Если стат жажды на нуле, то стат здоровья падает со скоростью максимального количества жизни за 20 минут
                Health.CurrentValue -= deltaTime * Health.MaxValue * 0.05f / 60;
            }

            if (O2Level.CurrentValue <= 0)
            {
                //Если находимся под водой и нет кислорода, то отнимаем у здоровья в получение жизни
                Health.CurrentValue -= deltaTime * Health.MaxValue * 4 / 60;
            }

            if (Health.CurrentValue <= 0)
            {
                IsDead = true;
            }
        }

        /// <summary>
        /// Функция возвращает модель сохранения для параметров жизни игрока
        /// </summary>
        public PlayerStatsSaveModel GetSaveModel()
        {
            PlayerStatsSaveModel saveModel = new PlayerStatsSaveModel();

            saveModel.Health = Health.CurrentValue;
            saveModel.Hunger = Hunger.CurrentValue;
            saveModel.Thirst = Thirst.CurrentValue;
            saveModel.Energy = Energy.CurrentValue;
            saveModel.IsDead = IsDead;

            return saveModel;
        }

        /// <summary>
        /// Восстановление данных для статов жизни игрока из модели сохранений
        /// </summary>
        /// <param name="saveModel"> Модель сохранений </param>
        public void UpdateStatsFromSaveModel(PlayerStatsSaveModel saveModel)
        {
            Health.CurrentValue = saveModel.Health;
            Hunger.CurrentValue = saveModel.Hunger;
            Thirst.CurrentValue = saveModel.Thirst;
            Energy.CurrentValue = saveModel.Energy;

            IsDead = saveModel.IsDead;
        }

        /// <summary>
        /// Метод возможности использовать предмет для восполнения жизненных показателей
        /// </summary>
        public void ItemUsed(ItemBase item)
        {
            // Загружаем свойства
            Hunger.UpdateStat(item.ConsumableProperties.HungerEffect);
            Thirst.UpdateStat(item.ConsumableProperties.ThirstEffect);
            Health.UpdateStat(item.ConsumableProperties.HealthEffect);
            Energy.UpdateStat(item.ConsumableProperties.EnergyEffect);
        }

        /// <summary>
        /// Метод для нанесения урона игроку
        /// </summary>
        public bool MakeDamage(float damage)
        {
            if(IsDead)
            {
                return false;
            }

            Health.CurrentValue -= damage;
            if (Health.CurrentValue <= 0)
            {
                Health.CurrentValue = 0;
                IsDead = true;
            }

            return true;
        }

        /// <summary>
        /// Пересчитывает значение энергии, в зависимости от того, сколько времени прошло от выхода из игры и проведении в кровати
        /// </summary>
        public void RefreshPlayerEnergy(TimeSpan timeSinceLastLogout, bool onBed)
        {
            PlayerCommonParameters commonParams = ModelsManager.ModelsData.CommonParameters;

            float energyRecoverySpeed = onBed ? commonParams.EnergyRecoverySpeedOnBed : commonParams.EnergyRecoverySpeed;            
            Energy.UpdateStat((float)timeSinceLastLogout.TotalSeconds * energyRecoverySpeed);
        }

        /// <summary>
        /// Устанавливает дефолтные значения статам жизни
        /// </summary>
        public void SetDefaultValues()
        {
            IsDead = false;
            Hunger.CurrentValue = Hunger.MaxValue;
            Thirst.CurrentValue = Thirst.MaxValue;
            Health.CurrentValue = Health.MaxValue;
            O2Level.CurrentValue = O2Level.MaxValue;
        }
    }
}
