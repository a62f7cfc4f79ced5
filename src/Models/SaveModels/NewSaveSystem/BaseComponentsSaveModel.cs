/*
 * Base save model that carries a type name, a template type and a template name, plus a list of
 * pluggable component models. Subclasses set MainComponentType in their parameterless constructors
 * and call the JSON constructor to read the shared fields before reading their own. On save, they
 * call GetSerializedJson first and add their own fields to the object it returns. Each component
 * is stored as a {"type", "body"} pair. Loading asks ComponentSaveModelFactory for an instance by
 * type and hands it the body, logging and skipping any type it cannot create.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Models.SaveModels.NewSaveSystem
{
    public class BaseComponentsSaveModel
    {
        public List<ComponentOfSaveModel> Components = new List<ComponentOfSaveModel>();

        public BaseComponentsSaveModel()
        {
        }

        public BaseComponentsSaveModel(JSONObject saveModelJson)
        {
            // A missing type defaults to "unknown" and a missing template name to an empty string,
            // so partial saves still load.
            MainComponentType = Tools.WorkWithFiles.MyJsonHelper.GetStringField(saveModelJson,
                "main_component_type", "unknown");
            TemplateType =
                Tools.WorkWithFiles.MyJsonHelper.GetStringField(saveModelJson, "template_type", "unknown");
            TemplateName =
                Tools.WorkWithFiles.MyJsonHelper.GetStringField(saveModelJson, "template_name", string.Empty);
            // Saves without components stop here with an empty list.
            if (!saveModelJson.HasField("save_model_components"))
            {
                return;
            }

            var saveModelComponentsJson = saveModelJson["save_model_components"].list;
            if (saveModelComponentsJson == null)
            {
                return;
            }

            foreach (JSONObject componentsJson in saveModelComponentsJson)
            {
                // When the factory returns null the entry is skipped, so it is absent from the
                // list and from the next save.
                var newComponent = ComponentSaveModelFactory.CreateComponent(componentsJson["type"].str);
                if (newComponent != null)
                {
                    newComponent.RestoreFromJson(componentsJson["body"]);
                    Components.Add(newComponent);
                }
                else
                {
                    Debug.LogError("Not available component in factory: " + componentsJson["type"].str);
                }
            }
        }

        /// <summary>
        /// The protected setter means only this class and its subclasses can set the type.
        /// </summary>
        public string MainComponentType { get; protected set; }
        public string TemplateType { get; set; }
        public string TemplateName { get; set; }

        public void AddComponentOfSaveModel(ComponentOfSaveModel saveModelComponent)
        {
            Components.Add(saveModelComponent);
        }

        public virtual JSONObject GetSerializedJson()
        {
            var baseJson = new JSONObject();
            baseJson.AddField("main_component_type", MainComponentType);
            baseJson.AddField("template_type", TemplateType);
            baseJson.AddField("template_name", TemplateName);
            AddComponentsToJson(baseJson);
            return baseJson;
        }

        private void AddComponentsToJson(JSONObject baseJson)
        {
            // Components keep their list order in the output.
            var jsonComponentModelsList = new JSONObject();
            foreach (var component in Components)
            {
                var newJsonObject = new JSONObject();
                newJsonObject.AddField("type", component.ComponentType);
                newJsonObject.AddField("body", component.GetSerializedJson());
                jsonComponentModelsList.Add(newJsonObject);
            }

            // Every serialized model also gets "type": "component_save_model" at the top level.
            baseJson.AddField("type", "component_save_model");
            baseJson.AddField("save_model_components", jsonComponentModelsList);
        }

        /// <summary>
        /// Linear scan that returns the first component whose type matches, or null. If two
        /// components share a type, the earlier one wins.
        /// </summary>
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

    /// <summary>
    /// Subclasses set ComponentType and override both methods. The base restores nothing and writes
    /// an empty object.
    /// </summary>
    public class ComponentOfSaveModel
    {
        public ComponentOfSaveModel()
        {
        }

        public string ComponentType { get; protected set; }

        public virtual void RestoreFromJson(JSONObject componentJson)
        {
        }


        public virtual JSONObject GetSerializedJson()
        {
            return new JSONObject();
        }
    }
}
