/*
 * Maps each BasicLifeFormType to the key of its entry in ModelsData's animal templates, and maps
 * keys back to types. The map is filled once in the constructor with six kinds; other enum values,
 * such as None, have no entry.
 */
using System.Collections.Generic;
using Controllers.MainManagers;
using Controllers.World.Spawn;

namespace Models
{
    public class BasicLifeFormTemplatesPool
    {
        private Dictionary<BasicLifeFormType, string> _templateNames;

        public BasicLifeFormTemplatesPool()
        {
            FillNames();
        }

        private void FillNames()
        {
            _templateNames = new Dictionary<BasicLifeFormType, string>();
            _templateNames[BasicLifeFormType.Bear] = "bear";
            _templateNames[BasicLifeFormType.Boar] = "boar";
            _templateNames[BasicLifeFormType.Deer] = "deer";
            _templateNames[BasicLifeFormType.Rabbit] = "rabbit";
            _templateNames[BasicLifeFormType.Wolf] = "wolf";
            _templateNames[BasicLifeFormType.Fox] = "fox";
        }

        public BasicLifeFormTemplate GetTemplate(BasicLifeFormType basicLifeFormType)
        {
            // Unlike GetAnimalTypeName, this indexes directly: a type with no name, or a name that
            // is missing from AnimalTemplates, throws KeyNotFoundException.
            return ModelsManager.ModelsData.AnimalTemplates[_templateNames[basicLifeFormType]];
        }

        public string GetAnimalTypeName(BasicLifeFormType basicLifeFormType)
        {
            if (_templateNames.ContainsKey(basicLifeFormType))
            {
                return _templateNames[basicLifeFormType];
            }

            // Unmapped types give the text "None" instead of throwing.
            return "None";
        }

        public BasicLifeFormType GetAnimalTypeByString(string name)
        {
            // A linear search over the six pairs. The comparison is exact and case-sensitive, so
            // "Bear" gives None.
            foreach (KeyValuePair<BasicLifeFormType, string> pair in _templateNames)
            {
                if (pair.Value == name)
                {
                    return pair.Key;
                }
            }

            return BasicLifeFormType.None;
        }
    }
}
