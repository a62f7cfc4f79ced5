using Assets.Scripts.Controllers.MainManagers;
using Assets.Scripts.Controllers.World.Spawn;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Models
{
    public class AnimalTemplatesPool
    {
        // Словарь для быстрой конвертации с ENUM в имя темплейта
        private Dictionary<AnimalType, string> _templateNames;

        public void Init()
        {
            FillNames();
        }

        private void FillNames()
        {
            _templateNames = new Dictionary<AnimalType, string>();
            _templateNames[AnimalType.Bear] = "bear";
            _templateNames[AnimalType.Boar] = "boar";
            _templateNames[AnimalType.Deer] = "deer";
            _templateNames[AnimalType.Rabbit] = "rabbit";
            _templateNames[AnimalType.Wolf] = "wolf";
            _templateNames[AnimalType.Fox] = "fox";
        }

        /// <summary>
        /// Возвращает темплейт для указанного ENUM типа, используя поле шаблонов
        /// </summary>
        /// <param name="animalType"></param>
        /// <returns></returns>
        public AnimalTemplate GetTemplate(AnimalType animalType)
        {
            return ModelsManager.ModelsData.AnimalTemplates[_templateNames[animalType]];
        }

        /// <summary>
        /// Вернет имя типа животного, получив его ENUM тип
        /// </summary>
        /// <returns></returns>
        public string GetAnimalTypeName(AnimalType animalType)
        {
            if (_templateNames.ContainsKey(animalType))
                return _templateNames[animalType];
            else
                return "None";
        }

        /// <summary>
        /// Вернет ENUM тип имени животного, получив его как имя
        /// </summary>
        /// <returns></returns>
        public AnimalType GetAnimalTypeByString(string name)
        {
            foreach (AnimalType animalType in _templateNames.Keys)
            {
                if (_templateNames[animalType] == name)
                    return animalType;
            }
            return AnimalType.None;
        }
    }
}
