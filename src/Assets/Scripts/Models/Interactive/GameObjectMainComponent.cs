/*
 * Serves as the root component of a placed object and passes its lifecycle to every
 * GameObjectIndependentComponent on itself and its children. Initialize, SetModel and
 * ManualDestroy first run this class's own virtual hook, and then call each child component.
 * GetModel asks the subclass for a base save model and then appends each component's own save
 * part. Subclasses such as GroundPlacedBase fill in the hooks, while the child components each
 * read their own typed part from the same shared save model.
 */
using Controllers.MainManagers.EventBus.Messages;
using Controllers.MainManagers.EventBus;
using Models.Interactive.Electricity;
using Models.SaveModels.NewSaveSystem;
using UnityEngine;

namespace Models.Interactive {
    public class GameObjectMainComponent : MonoBehaviour {
        
        #region Properties

        public Transform CachedTransform { get; protected set; }

        #endregion
        
        #region Unity's messages
        
        private void Awake()
        {
            // Caches the transform at Awake so later position reads and writes in subclasses avoid
            // repeated lookups.
            CachedTransform = transform;
        }
        
        #endregion
        
        #region Main logic

        public void Initialize(TemplateBase template) {
            // The subclass hook runs before the children so that data it sets up, such as the base
            // item, already exists when the components initialize.
            OnInitialize(template);

            // By Unity's default, GetComponentsInChildren includes this object and skips inactive
            // children.
            GameObjectIndependentComponent[] components = GetComponentsInChildren<GameObjectIndependentComponent>();
            foreach (GameObjectIndependentComponent component in components) {
                component.Initialize(template);
            }
        }

        protected virtual void OnInitialize(TemplateBase template) {}

        public void ManualDestroy() {
            OnManualDestroy();
            NotifyChildrenIndependentComponentsOnManualDestroy();
            Destroy(gameObject);
        }
        
        #endregion
        
        #region Save&load methods

        public BaseComponentsSaveModel GetModel() {
            BaseComponentsSaveModel saveModel = GetBaseSaveModel();
            AddComponentsSaveData(saveModel);
            return saveModel;
        }
        
        public void SetModel(BaseComponentsSaveModel saveModel) {
            // The base data is restored first. Then every component receives the whole save model
            // and picks out its own part by type.
            SetBaseSaveModel(saveModel);

            GameObjectIndependentComponent[] components = GetComponentsInChildren<GameObjectIndependentComponent>();
            foreach (GameObjectIndependentComponent component in components) {
                component.SetModel(saveModel);
            }
        }

        /// <summary>
        /// Returns null by default. Subclasses return the model that component parts are added to.
        /// </summary>
        protected virtual BaseComponentsSaveModel GetBaseSaveModel() {
            return null;
        }

        protected virtual void SetBaseSaveModel(BaseComponentsSaveModel saveModel) {}

        #endregion
        
        #region Event handlers

        protected virtual void OnManualDestroy() {}

        #endregion
        
        #region Private methods

        private void AddComponentsSaveData(BaseComponentsSaveModel saveModel) {
            GameObjectIndependentComponent[] components = GetComponentsInChildren<GameObjectIndependentComponent>();
            foreach (GameObjectIndependentComponent component in components) {
                ComponentOfSaveModel componentSaveModel = component.GetModel();
                // Components that have nothing to save return null and are left out.
                if (componentSaveModel != null) {
                    saveModel.AddComponentOfSaveModel(componentSaveModel);
                }
            }
        }
        
        /// <summary>
        /// Children are notified after the subclass's own hook and before the object is destroyed.
        /// </summary>
        private void NotifyChildrenIndependentComponentsOnManualDestroy() {
            GameObjectIndependentComponent[] components = GetComponentsInChildren<GameObjectIndependentComponent>();
            foreach (GameObjectIndependentComponent component in components) {
                component.OnManualDestroy();
            }
        }

        #endregion
    }
}
