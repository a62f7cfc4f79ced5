/*
 * A base building placed in the world, shown through one of three child roots for its Template,
 * Construction and Building states. A new building is set up from its template in OnInitialize,
 * and a loaded one from a save model in SetBaseSaveModel. Both first run OnObjectCreated, which
 * hides all roots and creates the resource dictionaries. Each hammer hit moves a step of each
 * still-needed resource from the player's inventory into the building; when nothing remains, the
 * Building root is shown. The progress and per-resource queries read the same remaining-resource
 * data.
 */
using System.Collections.Generic;
using Controllers.Characters.PlayerControllers;
using Controllers.MainManagers;
using Controllers.World.Base;
using Models;
using Models.BaseBuildingModels;
using Models.Interactive;
using Models.Items;
using Models.SaveModels;
using Models.SaveModels.NewSaveSystem;
using UnityEngine;

namespace Controllers.World.BaseBuildings
{
    public class BaseBuilding : GameObjectMainComponent, IHitable
    {
        public enum BaseBuildingState
        {
            Template,
            Construction,
            Building
        }
        /// <summary>
        /// Maps state names to BaseBuildingState values; keys must match the names exactly.
        /// </summary>
        public static Dictionary<string, BaseBuildingState> CastDictionary = new Dictionary<string, BaseBuildingState>()
        {
            {"Template", BaseBuildingState.Template},
            {"Construction", BaseBuildingState.Construction},
            {"Building", BaseBuildingState.Building},
        };
        public GameObject TemplateRoot;
        public GameObject ConstructionRoot;
        public GameObject BuildingRoot;
        public BoxCollider TemplateTrigger;
        public Renderer TemplateRenderer;
        
        protected GameManager _gameManager;
        protected PlayerViewController _player;
        /// <summary>
        /// Resource name to amount still needed. An entry is removed when it reaches 0, so an empty
        /// dictionary means construction is complete.
        /// </summary>
        private Dictionary<string, int> _resourcesRemains;
        /// <summary>
        /// The most one hammer hit takes of each resource: a tenth of the template requirement,
        /// rounded up.
        /// </summary>
        private Dictionary<string, int> _resourcesRemoveStep;
        /// <summary>
        /// Reused by GetConstructionResourcesState: every call clears and refills this same
        /// instance, so a result returned earlier changes too.
        /// </summary>
        private Dictionary<string, string> _resourcesState = new Dictionary<string, string>();
        protected BaseBuildingTemplate _template;
        public BaseBuildingState CurrentState { get; private set; }
        protected bool _initialized;
        protected Transform _cashedTransform;

        protected override BaseComponentsSaveModel GetBaseSaveModel()
        {
            BaseBuildingSaveModel saveModel = new BaseBuildingSaveModel();
            saveModel.TemplateName = _template.Names[0];
            saveModel.Position = CachedTransform.position;
            saveModel.Rotation = CachedTransform.eulerAngles;
            saveModel.ResourcesRemains = _resourcesRemains;
            saveModel.State = CurrentState;
            return saveModel;
        }

        protected override void SetBaseSaveModel(BaseComponentsSaveModel saveModel)
        {
            var buildingSaveModel = saveModel as BaseBuildingSaveModel;
            // A model of another type leaves the building untouched and not initialized.
            if (buildingSaveModel != null)
            {
                _template = ModelsManager.ModelsData.BaseBuildingModels[buildingSaveModel.TemplateName];
                OnObjectCreated();
                foreach (var res in _template.ResourcesToBuild.Keys)
                {
                    // Steps are not saved, so they are rebuilt from the template; this must follow
                    // OnObjectCreated, which creates the dictionary.
                    _resourcesRemoveStep[res] = Mathf.CeilToInt(_template.ResourcesToBuild[res] * 0.1f);
                }
                
                _cashedTransform.position = buildingSaveModel.Position;
                _cashedTransform.eulerAngles = buildingSaveModel.Rotation;
                // Remaining amounts come from the save rather than the template, so partial
                // progress is kept.
                _resourcesRemains = buildingSaveModel.ResourcesRemains;
                SetBuildingState(buildingSaveModel.State);

                _initialized = true;
            }
        }

        protected override void OnInitialize(TemplateBase template)
        {
            _template = template as BaseBuildingTemplate;

            OnObjectCreated();
            foreach (var res in _template.ResourcesToBuild.Keys)
            {
                // A new building starts needing only 70% of each requirement, rounded up, and
                // GetConstructionResourcesState shows the rest as already delivered. For example,
                // 25 wood gives 18 needed at steps of 3, so six hits with enough wood finish it.
                // No state is applied here, so all roots stay hidden until SetBuildingState is
                // called.
                _resourcesRemains[res] = Mathf.CeilToInt(_template.ResourcesToBuild[res] * 0.7f);
                _resourcesRemoveStep[res] = Mathf.CeilToInt(_template.ResourcesToBuild[res] * 0.1f);
            }
            _initialized = true;
        }

        private void OnObjectCreated()
        {
            _gameManager = GameManager.Instance;
            _cashedTransform = gameObject.transform;
            // Every hammer hit draws resources from this player's inventory.
            _player = _gameManager.DataManager.MainGameLogic.LevelManager.Player;
            TemplateRoot.SetActive(false);
            ConstructionRoot.SetActive(false);
            BuildingRoot.SetActive(false);
            _resourcesRemains = new Dictionary<string, int>();
            _resourcesRemoveStep = new Dictionary<string, int>();
        }

        public void Hit(ItemBase item, float damageCoeff, Vector3? hitPos = null)
        {
            // Only items with "hammer" among their names do anything; other hits are ignored.
            if (item.Names.Contains("hammer"))
            {
                if (_resourcesRemains.Count > 0)
                {
                    var resourcesToRemove = new Dictionary<string, int>();
                    foreach (var res in _resourcesRemains)
                    {
                        var amount = _player.GlobalPlayer.InventoryController.PlayerInventory.GetAmountResourceByName(res.Key);
                        var stepCount = _resourcesRemoveStep[res.Key];
                        // The step is capped first at what is still needed, then at what the
                        // player carries. For example, remaining 2, step 3 and 1 in inventory
                        // takes 1; 0 in inventory takes nothing.
                        if (res.Value < stepCount)
                        {
                            stepCount = res.Value;
                        }
                        
                        if (amount >= stepCount)
                        {
                            resourcesToRemove[res.Key] = stepCount;
                            _player.GlobalPlayer.InventoryController.PlayerInventory.RemoveAmountResourceByName(res.Key, stepCount);
                        }
                        else
                        {
                            if (amount > 0)
                            {
                                resourcesToRemove[res.Key] = amount;
                                _player.GlobalPlayer.InventoryController.PlayerInventory.RemoveAmountResourceByName(res.Key, amount);
                            }
                        }
                    }

                    // Remaining amounts change in a second pass, because removing entries from
                    // _resourcesRemains while the loop above enumerates it would break that
                    // enumeration.
                    foreach (var res in resourcesToRemove)
                    {
                        _resourcesRemains[res.Key] -= res.Value;
                        if (_resourcesRemains[res.Key] <= 0)
                        {
                            _resourcesRemains.Remove(res.Key);
                        }
                    }
                    _player.PlayerUiController.ShowBaseBuildingInfo(this);

                    // The root check keeps an already finished building from being switched again.
                    if (_resourcesRemains.Count == 0 && !BuildingRoot.activeSelf)
                    {
                        SetBuildingState(BaseBuildingState.Building);
                    }
                }
                else
                {
                    // With nothing left to deliver, a hammer hit completes a building still in
                    // another state, such as one loaded with an empty remaining list.
                    if (!BuildingRoot.activeSelf)
                    {
                        SetBuildingState(BaseBuildingState.Building);
                    }
                }
            }
        }

        /// <summary>
        /// Health calls are no-ops: hp reads -1, damage is never shown, and the material is always
        /// Wood.
        /// </summary>
        public MaterialType GetMaterialType()
        {
            return MaterialType.Wood;
        }

        public void SetMaxHp(float newHp)
        {
        }

        public float GetMaxHp()
        {
            return -1f;
        }
        
        public float GetCurrentHp()
        {
            return -1f;
        }
        
        public void SetCurrentHp(float hp)
        {
            
        }

        public bool NeedShowDamage()
        {
            return false;
        }

        public TemplateBase GetTemplate()
        {
            return _template;
        }

        /// <summary>
        /// The state is recorded before the roots change. Each switch hides the other two roots
        /// before showing its own, so exactly one of the three is active afterwards.
        /// </summary>
        public void SetBuildingState(BaseBuildingState state)
        {
            CurrentState = state;
            if (state == BaseBuildingState.Template)
            {
                SwitchToTemplateState();
            }
            else if (state == BaseBuildingState.Construction)
            {
                SwitchToConstructionState();
            }
            else if (state == BaseBuildingState.Building)
            {
                SwitchToBuildingPlacedState();
            }
        }

        /// <summary>
        /// Builds "delivered/required" text for each template resource. For example, 25 required
        /// with 18 remaining gives "7/25", and a resource no longer listed as remaining gives
        /// "25/25".
        /// </summary>
        public Dictionary<string, string> GetConstructionResourcesState()
        {
            _resourcesState.Clear();
            foreach (var res in _template.ResourcesToBuild)
            {
                var currentAmount = res.Value;
                if (_resourcesRemains.ContainsKey(res.Key))
                {
                    currentAmount = currentAmount - _resourcesRemains[res.Key];
                }

                _resourcesState.Add(res.Key, string.Format("{0}/{1}", currentAmount, res.Value));
            }

            return _resourcesState;
        }

        /// <summary>
        /// Fraction of all template resources delivered; for example, 25 required with 18 remaining
        /// gives 7/25 = 0.28. A template with no resources gives 0 divided by 0f, which is NaN.
        /// </summary>
        public float GetConstructionProgress()
        {
            var fullAmount = 0;
            foreach (var res in _template.ResourcesToBuild)
            {
                fullAmount += res.Value;
            }

            var currentAmount = 0;
            foreach (var res in _resourcesRemains)
            {
                currentAmount += res.Value;
            }
            
            return (fullAmount - currentAmount) / (float) fullAmount;
        }

        public string GetBuildingName()
        {
            return _template.Names[0];
        }

        private void SwitchToTemplateState()
        {
            BuildingRoot.SetActive(false);
            ConstructionRoot.SetActive(false);
            TemplateRoot.SetActive(true);
        }
        
        private void SwitchToConstructionState()
        {
            TemplateRoot.SetActive(false);
            BuildingRoot.SetActive(false);
            ConstructionRoot.SetActive(true);
        }
        
        private void SwitchToBuildingPlacedState()
        {
            TemplateRoot.SetActive(false);
            ConstructionRoot.SetActive(false);
            BuildingRoot.SetActive(true);
        }
    }
}
