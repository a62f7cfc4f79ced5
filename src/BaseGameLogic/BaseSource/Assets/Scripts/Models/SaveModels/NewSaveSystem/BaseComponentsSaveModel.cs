/*
 * Holds a saved object as a header (main component type, template type and template name) plus an
 * ordered list of typed component records, and converts it to and from JSON. Loading reads the
 * header first. It then asks ComponentSaveModelFactory for a record matching each entry's "type"
 * string and fills that record from the entry's "body". Saving writes the header and then wraps
 * each record as a type-and-body pair. Subclasses chain to the JSON constructor and to
 * GetSerializedJson and add their own top-level fields after the base ones, so this layout must
 * stay the same for both directions.
 */
using System.Collections.Generic;
using Assets.Scripts.Tools.WorkWithFiles;
using UnityEngine;

namespace Assets.Scripts.Models.SaveModels.NewSaveSystem
{
    public class BaseComponentsSaveModel
    {
        /// <summary>
        /// Only subclasses and the JSON constructor can set this. The parameterless constructor
        /// leaves it null, so each subclass assigns its own StringName there.
        /// </summary>
        public string MainComponentType { get; protected set; }

        public string TemplateType { get; set; }
        
        public string TemplateName { get; set; }

        /// <summary>
        /// Order is kept through save and load. GetComponentByType returns the first match, so a
        /// second record of the same type is never found by it.
        /// </summary>
        public List<ComponentOfSaveModel> Components = new List<ComponentOfSaveModel>();

        public BaseComponentsSaveModel()
        {
        }

        public BaseComponentsSaveModel(JSONObject saveModelJson)
        {
            MainComponentType = MyJsonHelper.GetStringField(saveModelJson, "main_component_type", "unknown");
            TemplateType = MyJsonHelper.GetStringField(saveModelJson, "template_type", "unknown");
            TemplateName = MyJsonHelper.GetStringField(saveModelJson, "template_name", string.Empty);

            var comps = saveModelJson["save_model_components"].list;

            // When the entry holds no list, loading ends here with the header already set and
            // Components left empty.
            if (comps == null)
            {
                return;
            }
            foreach (JSONObject compJson in comps)
            {
                // An unknown type string gives null from the factory, so the entry is logged and
                // skipped while later entries still load.
                var newComponent = ComponentSaveModelFactory.CreateComponent(compJson["type"].str);

                if (newComponent != null)
                {
                    newComponent.RestoreFromJson(compJson["body"]);

                    Components.Add(newComponent);
                }
                else
                {
                    Debug.LogError("Not available component in factory: " + compJson["type"].str);
                }
            }
        }

        public void AddComponentOfSaveModel(ComponentOfSaveModel saveModelComponent)
        {
            Components.Add(saveModelComponent);
        }
        
        public virtual JSONObject GetSerializedJson()
        {
            JSONObject baseJson = new JSONObject();
            baseJson.AddField("main_component_type", MainComponentType);
            baseJson.AddField("template_type", TemplateType);
            baseJson.AddField("template_name", TemplateName);
            AddComponentsToJson(baseJson);
            return baseJson;
        }

        void AddComponentsToJson(JSONObject baseJson)
        {
            var allCompJson = new JSONObject();
            
            foreach (var saveComponent in Components)
            {
                var componentHeaderJson = new JSONObject();
                componentHeaderJson.AddField("type", saveComponent.ComponentType);
                componentHeaderJson.AddField("body", saveComponent.GetSerializedJson());
                allCompJson.Add(componentHeaderJson);   
            }

            baseJson.AddField("type", "component_save_model");
            baseJson.AddField("save_model_components", allCompJson);
        }

        public ComponentOfSaveModel GetComponentByType(string componentType)
        {
            foreach (var component in Components)
            {
                if (componentType == component.ComponentType)
                {
                    return component;
                }
            }

            return null;
        }
    }
}
