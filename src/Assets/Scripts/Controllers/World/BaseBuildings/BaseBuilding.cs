/*
 * Tracks a player-placed base building through three visual states (template, construction,
 * finished) and the resources still owed to complete it. A new building starts owing 70% of each
 * required resource. Each hammer hit pulls up to 10% of the requirement per resource from the
 * player's inventory, and the building switches to the finished state once nothing is owed.
 * OnObjectCreated must run first in both setup paths, because it creates the dictionaries they
 * fill and hides all three roots. Save and restore carry the template name, transform, owed
 * resources and state.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Controllers.MainManagers;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models;
using Assets.Scripts.Models.BaseBuildingModels;
using Assets.Scripts.Models.Interactive;
using Assets.Scripts.Models.Items;
using Assets.Scripts.Models.SaveModels;
using Assets.Scripts.Models.SaveModels.NewSaveSystem;
using UnityEngine;

namespace Assets.Scripts.Controllers.World.BaseBuildings
{
    public class BaseBuilding : GameObjectMainComponent, IHitable
    {
        /// <summary>
        /// Each state has its own root object, and SetBuildingState shows only the root for the
        /// chosen state.
        /// </summary>
        public enum BaseBuildingState
        {
            Template,
            Construction,
            Building
        }

        /// <summary>
        /// Maps state names, spelled exactly as the enum members, to their values.
        /// </summary>
        public static Dictionary<string, BaseBuildingState> CastDictionary = new Dictionary<string, BaseBuildingState>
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
        
        /// <summary>
        /// Assigned only in SetBuildingState, which also switches the visible root.
        /// </summary>
        public BaseBuildingState CurrentState { get; private set; }

        /// <summary>
        /// Reused buffer for GetConstructionResourcesState: it is cleared and refilled on each
        /// call, so callers get the same instance back every time.
        /// </summary>
        private Dictionary<string, string> _resourcesState = new Dictionary<string, string>();

        protected GameManager _gameManager;
        protected PlayerViewController _player;
        protected BaseBuildingTemplate _template;
        
        /// <summary>
        /// Amount of each resource still owed; an entry is removed when it reaches zero, so an
        /// empty dictionary means nothing is owed.
        /// </summary>
        private Dictionary<string, int> _resourcesRemains;
        /// <summary>
        /// Largest amount per resource taken from the player on one hammer hit: 10% of the
        /// requirement, rounded up.
        /// </summary>
        private Dictionary<string, int> _resourcesRemoveStep;
        protected bool _initialized;
        protected Transform _cashedTransform;
        
        /// <summary>
        /// Captures what SetBaseSaveModel needs to rebuild the building; the template is stored by
        /// its first name, the key used to look it up again on restore.
        /// </summary>
        protected override BaseComponentsSaveModel GetBaseSaveModel()
        {
            BaseBuildingSaveModel result = new BaseBuildingSaveModel();
            result.TemplateName = _template.Names[0];
            result.Position = CachedTransform.position;
            result.Rotation = CachedTransform.eulerAngles;
            result.ResourcesRemains = _resourcesRemains;
            result.State = CurrentState;
            return result;
        }

        /// <summary>
        /// Restores a saved building by re-resolving the template by name, creating fresh
        /// dictionaries, recomputing the per-hit steps, then applying the transform, owed resources
        /// and state; save models of another type are ignored.
        /// </summary>
        protected override void SetBaseSaveModel(BaseComponentsSaveModel saveModel)
        {
            var buildingSaveModel = saveModel as BaseBuildingSaveModel;
            if (buildingSaveModel != null)
            {
                _template = ModelsManager.ModelsData.BaseBuildingModels[buildingSaveModel.TemplateName];
                OnObjectCreated();
                
                foreach (var resName in _template.ResourcesToBuild.Keys)
                {
                    _resourcesRemoveStep[resName] = Mathf.CeilToInt(_template.ResourcesToBuild[resName] * 0.1f);
                }
                
                _cashedTransform.position = buildingSaveModel.Position;
                _cashedTransform.eulerAngles = buildingSaveModel.Rotation;

                // The saved owed amounts replace the empty dictionary from OnObjectCreated, rather
                // than the 70% default that OnInitialize uses.
                _resourcesRemains = buildingSaveModel.ResourcesRemains;
                // Applying the saved state last makes the matching root visible again, since
                // OnObjectCreated hid all of them.
                SetBuildingState(buildingSaveModel.State);
                _initialized = true;
            }
        }

        /// <summary>
        /// Sets up a newly placed building; no state is applied here, so all roots stay hidden
        /// until SetBuildingState is called.
        /// </summary>
        protected override void OnInitialize(TemplateBase template)
        {
            _template = template as BaseBuildingTemplate;
            OnObjectCreated();
        
            foreach (var resName in _template.ResourcesToBuild.Keys)
            {
                // Example: a requirement of 25 wood gives 18 owed (ceil of 17.5) and a per-hit
                // step of 3 (ceil of 2.5), so 30% counts as already supplied.
                _resourcesRemains[resName] = Mathf.CeilToInt(_template.ResourcesToBuild[resName] * 0.7f);
                _resourcesRemoveStep[resName] = Mathf.CeilToInt(_template.ResourcesToBuild[resName] * 0.1f);
            }
            _initialized = true;
        }
        /// <summary>
        /// Shared first step of both setup paths: caches the manager, transform and player, hides
        /// every root and replaces both resource dictionaries with empty ones.
        /// </summary>
        private void OnObjectCreated()
        {
            _gameManager = GameManager.Instance;
            _cashedTransform = gameObject.transform;
            _player = _gameManager.DataManager.MainGameLogic.LevelManager.Player;
            TemplateRoot.SetActive(false);
            ConstructionRoot.SetActive(false);
            BuildingRoot.SetActive(false);
            _resourcesRemains = new Dictionary<string, int>();
            _resourcesRemoveStep = new Dictionary<string, int>();
        }

        /// <summary>
        /// Only items whose names include "hammer" have an effect. For every owed resource, each
        /// hit takes the smallest of the step, the amount still owed and what the player holds; a
        /// resource the player lacks is skipped. Example: with 16 owed, a step of 3 and 2 in the
        /// player's inventory, 2 are taken and 14 remain owed.
        /// </summary>
        public void Hit(ItemBase item, float damageCoeff, Vector3? hitPos = null)
        {
            if (item.Names.Contains("hammer"))
            {
                if (_resourcesRemains.Count > 0)
                {
                    // Amounts are collected here and applied afterwards, because _resourcesRemains
                    // is being enumerated and cannot be changed inside that loop.
                    Dictionary<string, int> removeRes = new Dictionary<string, int>();
                    //Remove resources from player inventory
                    foreach (var resData in _resourcesRemains)
                    {
                        var playerResCount = _player.InventoryController.PlayerInventory.GetAmountResourceByName(resData.Key);
                        int resStepCount = _resourcesRemoveStep[resData.Key];
                        
                        if (resData.Value < resStepCount)
                        {
                            resStepCount = resData.Value;
                        }
                        
                        if (playerResCount >= resStepCount)
                        {
                            removeRes[resData.Key] = resStepCount;
                            _player.InventoryController.PlayerInventory.RemoveAmountResourceByName(resData.Key, resStepCount);
                        }
                        else if (playerResCount > 0)
                        {
                            removeRes[resData.Key] = playerResCount;
                            _player.InventoryController.PlayerInventory.RemoveAmountResourceByName(resData.Key, playerResCount);
                        }
                    }

                    //Remove resources from required resource count
                    foreach (var keyData in removeRes)
                    {
                        _resourcesRemains[keyData.Key] -= keyData.Value;
                        if (_resourcesRemains[keyData.Key] <= 0)
                        {
                            _resourcesRemains.Remove(keyData.Key);
                        }
                    }

                    // Refreshes the info panel after every hammer hit on an unfinished building,
                    // even when nothing was taken.
                    _player.PlayerUiController.ShowBaseBuildingInfo(this);

                    // Finishes the building once the last owed resource is removed, unless the
                    // finished root is already active.
                    if (_resourcesRemains.Count == 0 && BuildingRoot.activeSelf == false)
                    {
                        SetBuildingState(BaseBuildingState.Building);
                    }
                }
                else if (BuildingRoot.activeSelf == false)
                {
                    // A building that owes nothing but is not yet shown finished becomes finished
                    // on any hammer hit.
                    SetBuildingState(BaseBuildingState.Building);
                }
            }
        }

        public MaterialType GetMaterialType()
        {
            return MaterialType.Wood;
        }

        /// <summary>
        /// Buildings carry no health: the HP getters return -1, the HP setters ignore their input
        /// and NeedShowDamage returns false.
        /// </summary>
        public void SetMaxHp(float newHp)
        {
            return;
        }

        public float GetMaxHp()
        {
            return -1;
        }

        public float GetCurrentHp()
        {
            return -1;
        }

        public void SetCurrentHp(float hp)
        {
            return;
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
        /// Records the state, then activates the root for it; each switch method hides the other
        /// two roots.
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
        /// Builds one "supplied/required" string per template resource. Example: 10 required with 7
        /// owed gives "3/10". A resource no longer in _resourcesRemains has been fully supplied and
        /// gives "10/10".
        /// </summary>
        public Dictionary<string, string> GetConstructionResourcesState()
        {
            _resourcesState.Clear();
            foreach (var res in _template.ResourcesToBuild)
            {
                int resCount = res.Value;

                if (_resourcesRemains.ContainsKey(res.Key))
                {
                    resCount = resCount - _resourcesRemains[res.Key];
                }
                
                _resourcesState.Add(res.Key, $"{resCount}/{res.Value}");
            }
            return _resourcesState;
        }

        /// <summary>
        /// Returns the supplied fraction of all resources combined. Example: 10 wood and 20 stone
        /// required, with 7 and 14 owed, gives (30 - 21) / 30 = 0.3. A new building therefore
        /// starts near 0.3 and reaches 1 when nothing is owed.
        /// </summary>
        public float GetConstructionProgress()
        {
            int allResNeeded = 0;
            
            foreach (var resRequired in _template.ResourcesToBuild)
            {
                allResNeeded += resRequired.Value;
            }

            int resRemained = 0;
            foreach (var resRemain in _resourcesRemains)
            {
                resRemained += resRemain.Value;
            }

            return (float) (allResNeeded - resRemained) / (float) allResNeeded;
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
