using System.Collections.Generic;
using Controllers.MainManagers;
using Controllers.World.Spawn;

namespace Models
{
    /// <summary>
    /// Maps animal types to template key names and resolves templates from the global models data
    /// through those names. Init must be called before any lookup, because it builds the map.
    /// </summary>
    public class AnimalTemplatesPool
    {
        private Dictionary<AnimalType, string> _templateNames;

        public void Init()
        {
            FillNames();
        }
        
        private void FillNames()
        {
            // Six types are mapped; AnimalType.None and any other value have no entry.
            _templateNames = new Dictionary<AnimalType, string>();
            _templateNames[AnimalType.Bear] = "bear";
            _templateNames[AnimalType.Boar] = "boar";
            _templateNames[AnimalType.Deer] = "deer";
            _templateNames[AnimalType.Rabbit] = "rabbit";
            _templateNames[AnimalType.Wolf] = "wolf";
            _templateNames[AnimalType.Fox] = "fox";
        }

        /// <summary>
        /// The dictionary indexers throw KeyNotFoundException for an unmapped type, or when the
        /// name is missing from the loaded templates.
        /// </summary>
        public AnimalTemplate GetTemplate(AnimalType animalType)
        {
            return ModelsManager.ModelsData.AnimalTemplates[_templateNames[animalType]];
        }
        
        /// <summary>
        /// Returns the literal "None" for unmapped types instead of throwing.
        /// </summary>
        public string GetAnimalTypeName(AnimalType animalType)
        {
            if (_templateNames.ContainsKey(animalType))
            {
                return _templateNames[animalType];
            }
            else
            {
                return "None";
            }
        }

        /// <summary>
        /// A linear, case-sensitive search over the six names; unknown names give AnimalType.None.
        /// </summary>
        public AnimalType GetAnimalTypeByString(string name)
        {
            foreach (KeyValuePair<AnimalType, string> pair in _templateNames)
            {
                if (pair.Value == name)
                {
                    return pair.Key;
                }
            }
            
            return AnimalType.None;
        }

    }
}
