/*
 * Runs a pre-placed radio tower made of repairable child parts. It collects the parts by PartName,
 * gives each its repair template from the "radio_tower_base" reference, and saves or restores
 * their states. The tower works only when every part reports working. While it works, a coroutine
 * blinks a lamp material between two colors once per second; the coroutine is stopped when a part
 * is found broken. Parts call UpdateWorkingState after each repair, and loading or initializing
 * calls it once at the end.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Controllers.MainManagers.GameReferences;
using Assets.Scripts.Models;
using Assets.Scripts.Models.Interactive.Electricity;
using Assets.Scripts.Models.SaveModels.NewSaveSystem;
using Assets.Scripts.Models.SaveModels.NewSaveSystem.StaticEnviroment;
using Assets.Scripts.Tools.WorkWithFiles;
using UnityEngine;

namespace Assets.Scripts.Controllers.World.RadioTower
{
    [RequireComponent(typeof(PrePlacedBuilding))]
    public class RadioTowerController : GameObjectIndependentComponent
    {
        /// <summary>
        /// Set by UpdateWorkingState; true only when every part is at or above its full condition.
        /// </summary>
        public bool WorkState { get; private set; }
        public Renderer LampRenderer;
        /// <summary>
        /// The index into LampRenderer.materials of the material whose color blinks.
        /// </summary>
        public int MaterialIndex;
        public Color EnabledLampColor = Color.red;
        public Color DisabledLampColor = Color.gray;

        /// <summary>
        /// Parts keyed by their PartName, filled from the children in OnObjectCreated.
        /// </summary>
        private Dictionary<string, InteractiveRadioTowerPart> _towerParts;

        private GameManager _gameManager;
        private Coroutine _blinkCoroutine;
        private bool _blinkState = false;

        /// <summary>
        /// RepairPartState is filled only when parts exist, with one saved model per part key.
        /// </summary>
        public override ComponentOfSaveModel GetModel()
        {
            var towerData = new RadioTowerSaveModelComponent();
            if (_towerParts != null && _towerParts.Count > 0)
            {
                towerData.RepairPartState = new Dictionary<string, RadioTowerPartSaveModel>();
                foreach (KeyValuePair<string, InteractiveRadioTowerPart> keyValuePair in this._towerParts)
                {
                    towerData.RepairPartState.Add(keyValuePair.Key, keyValuePair.Value.GetSaveModel());
                }
            }
            
            return towerData;
        }

        public override void SetModel(BaseComponentsSaveModel saveModel)
        {
            ComponentOfSaveModel towerSaveModelBase
                = saveModel.GetComponentByType(RadioTowerSaveModelComponent.StringName);
            RadioTowerSaveModelComponent towerSaveModel = towerSaveModelBase as RadioTowerSaveModelComponent;
            // Parts are collected before either branch, since SetTemplate and the restore loop
            // both iterate over them.
            OnObjectCreated();
            if (towerSaveModel != null)
            {
                // With false, parts get their templates here but take their state from the loop
                // below: saved state where the key exists, defaults otherwise.
                SetTemplate(false);
                foreach (KeyValuePair<string, InteractiveRadioTowerPart> keyValuePair in this._towerParts)
                {
                    if (towerSaveModel.RepairPartState.ContainsKey(keyValuePair.Key))
                    {
                        keyValuePair.Value.SetSaveModel(towerSaveModel.RepairPartState[keyValuePair.Key]);
                    }
                    else
                    {
                        keyValuePair.Value.SetDefaultData();
                    }
                }
                
            }
            else
            {
                SetTemplate(true);
            }
            this.UpdateWorkingState();
        }

        public override void Initialize(TemplateBase template)
        {
            OnObjectCreated();
            SetTemplate(true);
            UpdateWorkingState();
        }

        /// <summary>
        /// Each child part's PartName becomes its key; two children with the same name make
        /// Dictionary.Add throw.
        /// </summary>
        private void OnObjectCreated()
        {
            this._gameManager = GameManager.Instance;
            this._towerParts = new Dictionary<string, InteractiveRadioTowerPart>();
            InteractiveRadioTowerPart[] towerParts = GetComponentsInChildren<InteractiveRadioTowerPart>();
            foreach (InteractiveRadioTowerPart item in towerParts)
            {
                _towerParts.Add(item.PartName, item);
            }
        }

        /// <summary>
        /// A part whose name has no field in radio_tower_base receives a null template. With
        /// initByDefault, every part is also reset through SetDefaultData.
        /// </summary>
        private void SetTemplate(bool initByDefault = false)
        {
            var radioTowerReferences = new JSONObject(this._gameManager.DataManager.ResourcesManager.ReferencesManager.
                GetReference(ReferencesNames.PrePlacedBuildings), -2, false, false);
            JSONObject radioTowerBaseTemplate = radioTowerReferences["radio_tower_base"];
            foreach (KeyValuePair<string, InteractiveRadioTowerPart> keyValuePair in this._towerParts)
            {
                PrePlacedBuildingRepairPartTemplate prePlacedBuildingRepairPartTemplate = null;
                if (radioTowerBaseTemplate.HasField(keyValuePair.Key))
                {
                    prePlacedBuildingRepairPartTemplate =
                        new PrePlacedBuildingRepairPartTemplate(radioTowerBaseTemplate[keyValuePair.Key]);
                }
                keyValuePair.Value.Init(this, prePlacedBuildingRepairPartTemplate);
                if (initByDefault)
                {
                    keyValuePair.Value.SetDefaultData();
                }
            }
        }
        

        /// <summary>
        /// WorkState starts false and becomes true only if the loop finds no broken part, so a
        /// tower with no parts counts as working. Blinking starts only when no coroutine is stored
        /// in _blinkCoroutine.
        /// </summary>
        public bool UpdateWorkingState()
        {
            WorkState = false;
            foreach (KeyValuePair<string, InteractiveRadioTowerPart> keyValuePair in _towerParts)
            {
                if (!keyValuePair.Value.GetWorkState())
                {
                    // if was blinking
                    if (this._blinkCoroutine != null)
                    {
                        StopCoroutine(this._blinkCoroutine);
                    }
                    return false;
                }
            }

            WorkState = true;
            if (this._blinkCoroutine == null)
            {
                this._blinkCoroutine = StartCoroutine(BlinkCoroutine());
            }
            return true;
        }

        private void ChangeLampColor()
        {
            if (LampRenderer != null)
            {
                // The toggle happens only when a renderer is set. Because _blinkState starts
                // false, the first call shows EnabledLampColor.
                this._blinkState = !this._blinkState;
                LampRenderer.materials[this.MaterialIndex].color = this._blinkState ? this.EnabledLampColor : this.DisabledLampColor;
            }
            
        }

        /// <summary>
        /// Toggles immediately, then once per second until stopped.
        /// </summary>
        private IEnumerator BlinkCoroutine()
        {
            while (true)
            {
                ChangeLampColor();
                yield return new WaitForSeconds(1f);
                continue;
            }
        }

        private void OnDestroy()
        {
            if (_blinkCoroutine != null)
            {
                StopCoroutine(_blinkCoroutine);
            }
        }
    }
}
