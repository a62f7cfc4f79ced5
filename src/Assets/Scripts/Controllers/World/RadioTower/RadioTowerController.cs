/*
 * Drives a pre-placed radio tower built from child repair parts, which are found on the children
 * and keyed by each part's PartName. Initialize (new placement) and SetModel (load) both collect
 * the parts, give each its entry from the PrePlacedBuildings reference data, fill in their state,
 * then recompute whether the tower works. The tower counts as working only when every part reports
 * working. While it works, a coroutine switches one lamp material between two colors each second.
 * GetModel writes each part's save model under the same keys, so saving and loading match parts by
 * name.
 */
using System.Collections;
using System.Collections.Generic;
using Controllers.MainManagers;
using Models;
using Models.Interactive.Electricity;
using Models.SaveModels.NewSaveSystem;
using Models.SaveModels.NewSaveSystem.StaticEnviroment;
using UnityEngine;

namespace Controllers.World.RadioTower
{
    [RequireComponent(typeof(PrePlacedBuilding))]
    public class RadioTowerController : GameObjectIndependentComponent
    {
        /// <summary>
        /// True only after the last UpdateWorkingState found every part working; each recompute
        /// resets it to false first.
        /// </summary>
        public bool WorkState { get; private set; }

        public Renderer LampRenderer;
        public Color EnabledLampColor = Color.red;
        public Color DisabledLampColor = Color.gray;
        /// <summary>
        /// Index into LampRenderer.materials of the material whose color blinks; it must be a valid
        /// index for that renderer.
        /// </summary>
        public int MaterialIndex;

        /// <summary>
        /// Built by OnObjectCreated and null until then, so GetModel called before initialization
        /// saves no part states.
        /// </summary>
        private Dictionary<string, InteractiveRadioTowerPart> _towerParts;
        private GameManager _gameManager;
        private Coroutine _blinkCoroutine;
        private bool _blinkState;

        public override ComponentOfSaveModel GetModel()
        {
            var componentModel = new RadioTowerSaveModelComponent();
            // With no parts, RepairPartState keeps the component model's default value.
            if (_towerParts != null && _towerParts.Count > 0)
            {
                componentModel.RepairPartState = new Dictionary<string, RadioTowerPartSaveModel>();
                foreach (var towerPart in _towerParts)
                {
                    componentModel.RepairPartState.Add(towerPart.Key, towerPart.Value.GetSaveModel());
                }
            }

            return componentModel;
        }

        public override void SetModel(BaseComponentsSaveModel saveModel)
        {
            var componentModel = saveModel.GetComponentByType(RadioTowerSaveModelComponent.StringName);
            var radioTowerComponentModel = componentModel as RadioTowerSaveModelComponent;
            // Parts must be collected before SetTemplate and the restore loop, because both walk
            // _towerParts.
            OnObjectCreated();
            if (radioTowerComponentModel != null)
            {
                // Without the default flag, parts only receive their templates here; their state
                // comes from the saved data in the loop below.
                SetTemplate();

                if (_towerParts != null)
                {
                    foreach (var towerPart in _towerParts)
                    {
                        if (radioTowerComponentModel.RepairPartState.ContainsKey(towerPart.Key))
                        {
                            //задаем каждой части блоков башни состояние блоков из сейфа
                            towerPart.Value.SetSaveModel(radioTowerComponentModel.RepairPartState[towerPart.Key]);
                        }
                        else
                        {
                            // A part that has no entry in the save starts from its defaults.
                            towerPart.Value.SetDefaultData();
                        }
                    }
                }
            }
            else
            {
                // The save holds no tower data, so the tower is set up exactly like a newly placed
                // one.
                SetTemplate(true);
            }

            UpdateWorkingState();
        }

        public override void Initialize(TemplateBase template)
        {
            OnObjectCreated();
            SetTemplate(true);
            UpdateWorkingState();
        }

        private void OnObjectCreated()
        {
            _gameManager = GameManager.Instance;
            _towerParts = new Dictionary<string, InteractiveRadioTowerPart>();

            var towers = GetComponentsInChildren<InteractiveRadioTowerPart>();
            foreach (var t in towers)
            {
                // Dictionary.Add throws if two child parts share a PartName, so names must be
                // unique within the tower.
                _towerParts.Add(t.PartName, t);
            }
        }

        private void SetTemplate(bool initByDefault = false)
        {
            var prePlacedBuildingsTemplate =
                new JSONObject(
                    _gameManager.DataManager.ResourcesManager.ReferencesManager.GetReference(GameReferences.ReferencesNames
                        .PrePlacedBuildings));

            // Each part looks up its own sub-object under this key by its PartName; a part with no
            // entry is initialized with a null template.
            var towerTemplate = prePlacedBuildingsTemplate["radio_tower_base"];
            foreach (var towerPart in _towerParts)
            {
                PrePlacedBuildingRepairPartTemplate template = null;
                if (towerTemplate.HasField(towerPart.Key))
                {
                    template = new PrePlacedBuildingRepairPartTemplate(towerTemplate[towerPart.Key]);
                }

                towerPart.Value.Init(this, template);
                if (initByDefault)
                {
                    towerPart.Value.SetDefaultData();
                }
            }
        }

        //триггер для отдельной части башни
        public bool UpdateWorkingState()
        {
            // Cleared first, so a failed check below leaves the tower marked as not working.
            WorkState = false;
            foreach (var towerPart in _towerParts)
            {
                if (!towerPart.Value.GetWorkState())
                {
                    if (_blinkCoroutine != null)
                    {
                        StopCoroutine(_blinkCoroutine);
                        _blinkCoroutine = null;
                    }

                    // Stopping the coroutine leaves the lamp at whatever color it last showed.
                    // Once one part fails, the remaining parts are not checked.
                    return false;
                }
            }

            // Also reached when the tower has no parts, which counts as working.
            WorkState = true;

            // The null check stops repeated calls from starting a second blink loop.
            if (_blinkCoroutine == null)
            {
                _blinkCoroutine = StartCoroutine(BlinkCoroutine());
            }

            return true;
        }

        private void ChangeLampColor()
        {
            if (LampRenderer != null)
            {
                // Flips on every call, so calls alternate colors; the first call shows
                // EnabledLampColor because the flag starts false.
                _blinkState = !_blinkState;
                LampRenderer.materials[MaterialIndex].color = _blinkState ? EnabledLampColor : DisabledLampColor;
            }
        }

        private IEnumerator BlinkCoroutine()
        {
            while (true)
            {
                ChangeLampColor();
                // The one-second wait gives one color change per second until StopCoroutine runs.
                yield return new WaitForSeconds(1f);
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
