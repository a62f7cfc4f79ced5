/*
 * Lets the player carry a construction plan and place the building it describes. Selecting the
 * plan spawns a preview building in the Template state under the constructions root, and that
 * preview replaces whatever the hands held. Each frame a ray from the screen centre moves the
 * preview to the terrain point it hits. While it does, a box cast runs every 0.1 s and tints the
 * shared template material green when the spot is free or red when it is blocked. On attack, if
 * building is allowed here and nothing but terrain overlaps, the preview is registered as a real
 * building and switched to Construction. Both references to it are then cleared and one plan item
 * is used up, so nothing more happens until the next selection.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Characters.PlayerControllers.PlayerInput;
using Assets.Scripts.Controllers.MainManagers;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Controllers.World.BaseBuildings;
using Assets.Scripts.Models.BaseBuildingModels;
using Assets.Scripts.Models.Items;
using UnityEngine;

namespace Assets.Scripts.Models.PlayerItems.ItemControllers
{
    public class ConstructionPlanItemController : BaseItemController
    {
        /// <summary>
        /// Public, but OnItemWasSelected overwrites it with the spawned preview's shared material,
        /// which CheckCanBuildHere then tints green or red.
        /// </summary>
        public Material BaseBuildingTemplateMaterial;

        private ItemBase _constructionItemModel;
        private BaseBuildingTemplate _currentBuildingTemplate;
        private BaseBuilding _currentBuilding;
        /// <summary>
        /// Last terrain point hit. The preview stays there while the ray misses, hits nothing
        /// within 15 units, or hits something other than terrain.
        /// </summary>
        private Vector3 _lastGlobalPos;
        private GameObject _constructionsRoot;
        /// <summary>
        /// Counts down only on frames where the ray hits terrain. Because it starts at zero, the
        /// first such frame runs an overlap check at once.
        /// </summary>
        private float _updateTimer = 0.0f;
        /// <summary>
        /// Holds at most two box-cast hits, so CheckCanBuildHere only ever examines the first two
        /// colliders the cast reports.
        /// </summary>
        RaycastHit[] hits = new RaycastHit[2]; //Кеширующий массив для выполнения рейкастов. (Мы специально ограничиваем количество рейкастов)

        protected override void OnItemWasSelected(ItemHolder itemHolder)
        {
            if (_constructionsRoot == null)
            {
                _constructionsRoot = GameManager.DataManager.MainGameLogic.LevelManager.PlayerConstructionsManager
                    .ConstructionManager.GetConstructionsRoot();
            }

            // Removes whatever the hands held, including an earlier preview that was never placed,
            // before the new preview takes its place.
            if (HandsController.InstantiatedWeapon != null) UnityEngine.Object.Destroy(HandsController.InstantiatedWeapon);

            _constructionItemModel = itemHolder.Item;
            _currentBuildingTemplate =
                ModelsManager.ModelsData.BaseBuildingModels[_constructionItemModel.Construction.ConstructionPlanProperties.BaseBuilding];
            HandsController.InstantiatedWeapon = AssetResourcesManager.InstantiateFromReference(_currentBuildingTemplate.BuildingPrefab, _constructionsRoot);
            _currentBuilding = HandsController.InstantiatedWeapon.GetComponent<BaseBuilding>();
            _currentBuilding.Initialize(_currentBuildingTemplate);
            // Template marks the building as a preview only; AttackStarted later switches the same
            // instance to Construction.
            _currentBuilding.SetBuildingState(BaseBuilding.BaseBuildingState.Template);
            BaseBuildingTemplateMaterial = _currentBuilding.TemplateRenderer.sharedMaterial;
        }

        protected override void OnControllerEnable()
        {
            base.OnControllerEnable();
            GameManager.DataManager.MainGameLogic.LevelManager.Player.PlayerUiController.GameScreenView
                .SetScreenMode("HUD_Simple");
        }

        protected override void OnControllerDisable()
        {
        }

        public override void ManualUpdate(float deltaTime)
        {
            if (_currentBuilding != null)
            {
                //Касттим луч для нахождения позиции застроект
                var camRay = PlayerCamera.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0.0f));
                RaycastHit hit;
                if (Player.WorldInteractionController.RaycastIgnorePlayer(camRay, out hit, 15.0f))
                {
                    var terrain = hit.collider.gameObject.GetComponent<TerrainCollider>();
                    // Only terrain hits move the preview, so aiming at other objects cannot place
                    // it on top of them.
                    if (terrain != null)
                    {
                        _lastGlobalPos = hit.point;
                        HandsController.InstantiatedWeapon.transform.position = _lastGlobalPos;

                        //Обновляем каждые 0.1 секунду, чтобы не перегружать коллайдеры лишними вызовами
                        _updateTimer -= deltaTime;
                        if (_updateTimer <= 0)
                        {
                            // Re-arming to 0.1 s means that at 60 fps the box cast runs about
                            // every sixth frame, while the position still updates every frame.
                            _updateTimer = 0.1f;
                            CheckCanBuildHere();
                        }
                    }
                }
            }
        }

        public override void AttackStarted()
        {
            if (_currentBuilding != null)
            {
                // Checked first, so the "can't build here" message wins over the intersection
                // message when both apply.
                if (!Player.WorldInteractionController.CanBuild)
                {
                    Player.PlayerUiController.ShowLogText(Localization.Get("ui-you_cant_build_here"));
                    return;
                }

                // Repeats the overlap check at click time instead of reusing the timed result,
                // which can be up to 0.1 s old.
                if (!CheckCanBuildHere())
                {
                    Player.PlayerUiController.ShowLogText(Localization.Get("ui-found_intersections"));
                    return;
                }

                // The instance that served as the preview becomes the registered building, keyed
                // by the plan's building id.
                GameManager.DataManager.MainGameLogic.LevelManager.PlayerConstructionsManager.BaseBuildingsManager
                    .AddBuilding(_constructionItemModel.Construction.ConstructionPlanProperties.BaseBuilding,
                        _currentBuilding);
                _currentBuilding.SetBuildingState(BaseBuilding.BaseBuildingState.Construction);
                // Clearing both references stops ManualUpdate from moving the placed building, and
                // stops the next selection's Destroy of InstantiatedWeapon from deleting it.
                _currentBuilding = null;
                HandsController.InstantiatedWeapon = null;
                ReduceItemAmount(1);
            }
        }

        private bool CheckCanBuildHere()
        {
            // Starts by assuming the spot is free; any hit on something other than terrain
            // repaints the material red.
            BaseBuildingTemplateMaterial.color = Color.green;
            // Sweeps a box the size of the preview trigger's axis-aligned bounds upward, over a
            // distance equal to the bounds height.
            var hitCount = Physics.BoxCastNonAlloc(_currentBuilding.TemplateTrigger.bounds.center, _currentBuilding.TemplateTrigger.bounds.extents, Vector3.up, hits, Quaternion.identity, _currentBuilding.TemplateTrigger.bounds.size.y);
            for (int i = 0; i < hitCount; i++)
            {
                // Terrain is skipped because the preview always rests on it. For example, hits on
                // terrain and on a rock give red and false.
                if (hits[i].collider.GetComponent<TerrainCollider>() != null) continue;
                BaseBuildingTemplateMaterial.color = Color.red;
                return false;
            }
            return true;
        }
    }
}
