/*
 * Maps each ResourceProducerType to a fixed string key and resolves that key to a ProducerTemplate
 * in ModelsManager.ModelsData.ProducerTemplates. Init must be called before any lookup, because it
 * fills the name table. A lookup by enum goes through GetNameString and then the string overload.
 * A type absent from the table throws from the dictionary indexer, while a string key absent from
 * the template data logs an error and returns null.
 */
using System.Collections.Generic;
using Controllers.MainManagers;
using UnityEngine;

namespace Models
{
    public class ResourceProducerTemplatesPool
    {
        /// <summary>
        /// Filled by FillNames and null until Init runs.
        /// </summary>
        private Dictionary<ResourceProducerType, string> _templateNames;

        public ResourceProducerTemplatesPool()
        {
        }

        public void Init()
        {
            FillNames();
        }

        private void FillNames()
        {
            // Recreated on each call, so calling Init again resets the table instead of adding to
            // it.
            _templateNames = new Dictionary<ResourceProducerType, string>();
            _templateNames[ResourceProducerType.Tree] = "tree";
            _templateNames[ResourceProducerType.WoodLogs] = "wood_logs";
            _templateNames[ResourceProducerType.Stone] = "stone_producer";
            _templateNames[ResourceProducerType.SandStone] = "sand_stone";
            _templateNames[ResourceProducerType.MetalOreStone] = "metal_ore_stone";
            _templateNames[ResourceProducerType.SulfurOreStone] = "sulfur_ore_stone";
            _templateNames[ResourceProducerType.ClayStone] = "clay_stone";
            _templateNames[ResourceProducerType.StoneWithMetalOre] = "stone_with_metal_ore";
            _templateNames[ResourceProducerType.MultiOre] = "multi_ore";
            _templateNames[ResourceProducerType.RedWoodLogs] = "red_wood_log";
            _templateNames[ResourceProducerType.BlackEarth] = "black_earth";
            _templateNames[ResourceProducerType.CoalStone] = "coal_stone";
            _templateNames[ResourceProducerType.GlobalStone] = "global_stone";
            _templateNames[ResourceProducerType.GlobalWoodLog] = "global_wood_log";
            _templateNames[ResourceProducerType.GlobalBlackEarth] = "global_black_earth";
        }

        public string GetNameString(ResourceProducerType resourceProducerType)
        {
            // Throws KeyNotFoundException for a type not listed in FillNames.
            return _templateNames[resourceProducerType];
        }

        public ProducerTemplate GetTemplate(ResourceProducerType resourceProducerType)
        {
            return GetTemplate(GetNameString(resourceProducerType));
        }

        /// <summary>
        /// Accepts a raw key such as "tree" directly, for callers that already hold the string.
        /// </summary>
        public ProducerTemplate GetTemplate(string resourceProducerType)
        {
            if (ModelsManager.ModelsData.ProducerTemplates.ContainsKey(resourceProducerType))
            {
                return ModelsManager.ModelsData.ProducerTemplates[resourceProducerType];
            }

            // Callers must handle the null result.
            Debug.LogError("Not found key in dict " + resourceProducerType);
            return null;
        }
    }
}
