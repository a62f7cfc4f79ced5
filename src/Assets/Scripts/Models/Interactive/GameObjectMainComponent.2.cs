/*
 * Acts as the root of a world object and passes initialization, saving and loading on to each
 * active GameObjectIndependentComponent on it or its children. Initialize first runs the subclass
 * hook OnInitialize, then calls each component's Initialize with the same template. GetModel asks
 * the subclass for a base model and adds the non-null result of each component's GetModel to it.
 * SetModel applies the base model first, then passes the whole model to every component, and each
 * component picks out its own part by type name.
 */
using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.Models.Interactive.Interfaces;
using Assets.Scripts.Models.SaveModels;
using Assets.Scripts.Models.SaveModels.InitiateData;
using Assets.Scripts.Models.SaveModels.NewSaveSystem;
using Assets.Scripts.Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes;
using Assets.Scripts.Models.Interactive.Electricity;
using Assets.Scripts.Models.Items;
using Assets.Scripts.Models.Items.ItemComponents.ItemCharacteristicsComponents.UsableMethods;
using Assets.Scripts.Models.Items.ItemComponents.ItemCharacteristicsComponents.UsableMethods.ConcreteUsableMethods;
using Assets.Scripts.Models.Items.Jsons;
using Assets.Scripts.Views.GameView.Objects.World.PowerConsumers;
using Assets.Scripts.Controllers.MainManagers;
using Assets.Scripts.Controllers.World.Technics.TransportCustomization;
using Assets.Scripts.Models.Items.ItemComponents.ItemCharacteristicsComponents.UsableMethods.ConcreteUsableMethods.HouseContainers;
using UnityEngine;
using Event = Assets.Scripts.UI.GameUi.GameEvent;
using EventType = Assets.Scripts.Models.World.EventType;
using Locker = Assets.Scripts.UI.GameUi.Locker;
using TradeLogic = Assets.Scripts.UI.GameUi.TradeLogic;
using WorkBench = Assets.Scripts.UI.GameUi.GameInventory.WorkBench;

namespace Assets.Scripts.Models.Interactive
{
    public class GameObjectMainComponent : MonoBehaviour
    {
        public Transform CachedTransform { get; protected set; }

        private void Awake()
        {
            // The transform is cached once on Awake so callers can reuse it.
            CachedTransform = transform;
        }

        public void Initialize(TemplateBase template)
        {
            OnInitialize(template);

            // By default, GetComponentsInChildren includes this GameObject but skips inactive
            // children.
            var gameIndependentComponents = GetComponentsInChildren<GameObjectIndependentComponent>();

            foreach (var reader in gameIndependentComponents)
            {
                reader.Initialize(template);
            }
        }

        protected virtual void OnInitialize(TemplateBase template)
        {
        }

        public BaseComponentsSaveModel GetModel()
        {
            // AddComponentsSaveData writes into this model, so an override of GetBaseSaveModel
            // must return a non-null model.
            var model = GetBaseSaveModel();

            AddComponentsSaveData(model);

            return model;
        }

        public void SetModel(BaseComponentsSaveModel saveModel)
        {
            SetBaseSaveModel(saveModel);

            var sendGameIndependentComponents = GetComponentsInChildren<GameObjectIndependentComponent>();

            foreach (var sender in sendGameIndependentComponents)
            {
                // Each component gets the full model rather than just its own part.
                sender.SetModel(saveModel);
            }
        }

        protected virtual BaseComponentsSaveModel GetBaseSaveModel()
        {
            return null;
        }

        protected virtual void SetBaseSaveModel(BaseComponentsSaveModel saveModel)
        {

        }

        private void AddComponentsSaveData(BaseComponentsSaveModel saveModel)
        {
            var nonStandardComponents = GetComponentsInChildren<GameObjectIndependentComponent>();

            foreach (var reader in nonStandardComponents)
            {
                var result = reader.GetModel();
                // Components with nothing to save return null and are skipped, as the base class
                // default does.
                if (result != null)
                {
                    saveModel.AddComponentOfSaveModel(result);
                }
            }
        }
    }
}
