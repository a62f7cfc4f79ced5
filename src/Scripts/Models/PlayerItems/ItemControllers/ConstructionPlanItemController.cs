/*
 * Lets the player place a base building from a construction plan item. Selecting the item destroys
 * whatever the hands hold, spawns the building prefab looked up from the plan under the
 * constructions root, and puts the building in its template state. ManualUpdate keeps the building
 * on the terrain point under the screen centre and tints it green or red about ten times a second
 * by box-casting its template trigger. AttackStarted repeats that check, registers the building
 * with the buildings manager and releases it before spending one unit.
 */
using Controllers;
using Controllers.MainManagers;
using Controllers.World.Base;
using Controllers.World.BaseBuildings;
using Models.BaseBuildingModels;
using Models.Items;
using UnityEngine;

namespace Models.PlayerItems.ItemControllers
{
    public class ConstructionPlanItemController : BaseItemController
    {
       
        /// <summary>
        /// Shared material of the template renderer, tinted by CheckCanBuildHere to show whether
        /// the spot is free. Changing a shared material affects every renderer that uses it.
        /// </summary>
        public Material BaseBuildingTemplateMaterial;

        /// <summary>
        /// Reusable buffer for the box cast; its size of 2 caps how many hits one check can see.
        /// </summary>
        private RaycastHit[] hits = new RaycastHit[2];

        private ItemBase _constructionItemModel;

        private BaseBuildingTemplate _currentBuildingTemplate;

        private BaseBuilding _currentBuilding;

        private Vector3 _lastGlobalPos;

        private GameObject _constructionsRoot;

        /// <summary>
        /// Counts down to the next overlap check; at 0 the check runs on the next terrain hit.
        /// </summary>
        private float _updateTimer;

        public ConstructionPlanItemController()
            : base()
        {
        }

        protected override void OnItemWasSelected(ItemHolder itemHolder)
        {
            // The constructions root is fetched once and reused for later selections.
            if (_constructionsRoot == null)
            {
                _constructionsRoot = GameManager.DataManager.MainGameLogic.LevelManager.PlayerConstructionsManager.ConstructionManager.GetConstructionsRoot();
            }
            // Whatever the hands currently hold is destroyed before the building is spawned in its
            // place.
            if (HandsController.InstantiatedWeapon != null)
            {
                UnityEngine.Object.Destroy(HandsController.InstantiatedWeapon);
            }
            _constructionItemModel = itemHolder.Item;
            _currentBuildingTemplate = ModelsManager.ModelsData.BaseBuildingModels[_constructionItemModel.Construction.ConstructionPlanProperties.BaseBuilding];
            HandsController.InstantiatedWeapon = AssetResourcesManager.InstantiateFromReference(_currentBuildingTemplate.BuildingPrefab, _constructionsRoot);
            // get buildings for changing
            _currentBuilding = HandsController.InstantiatedWeapon.GetComponent<BaseBuilding>();
            _currentBuilding.Initialize(_currentBuildingTemplate);
            _currentBuilding.SetBuildingState(BaseBuilding.BaseBuildingState.Template);
            BaseBuildingTemplateMaterial = _currentBuilding.TemplateRenderer.sharedMaterial;

        }

        protected override void OnControllerEnable()
        {
            base.OnControllerEnable();
            GameManager.DataManager.MainGameLogic.LevelManager.Player.PlayerUiController.GameScreenView.SetScreenMode("HUD_Simple");
            _attackButtonView.IconSprite.spriteName = "ActionBuild";
        }

        protected override void OnControllerDisable()
        {
            _attackButtonView.IconSprite.spriteName = string.Empty;
        }


        public override void ManualUpdate(float deltaTime)
        {
            if (_currentBuilding != null)
            {
                //update building position
                var screenRay = PlayerCamera.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0f));
				
                RaycastHit hitInfo;
                // Hits beyond 15 units, or on anything but terrain, leave the building where it
                // was and pause the timer.
                if (Player.WorldInteractionController.RaycastIgnorePlayer(screenRay, out hitInfo, 15))
                {
                    TerrainCollider terrainCollider = hitInfo.collider.gameObject.GetComponent<TerrainCollider>();
                    if (terrainCollider != null)
                    {
                        // raycast to terrain detected. so can build here
                        _lastGlobalPos = hitInfo.point;
                        HandsController.InstantiatedWeapon.transform.position = _lastGlobalPos;

                        // Throttles the overlap check. At 60 frames a second about 0.0167 is
                        // subtracted each frame, so the check runs roughly every sixth frame.
                        _updateTimer -= deltaTime;
                        if (_updateTimer <= 0f)
                        {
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
                // check player state 

                if (!Player.WorldInteractionController.CanBuild)
                {
                    //player is busy (running, floating, flying, etc..)
                    Player.PlayerUiController.ShowLogText(Localization.Get("ui-you_cant_build_here"));
                    return;
                }

                if (!CheckCanBuildHere())
                {
                    //other building is here
                    Player.PlayerUiController.ShowLogText(Localization.Get("ui-found_intersections"));
                    return;
                }
                // Both references are cleared after registering, so the next selection does not
                // destroy the placed building and ManualUpdate stops moving it. Until another
                // selection, further attacks do nothing.
                GameManager.DataManager.MainGameLogic.LevelManager.PlayerConstructionsManager.BaseBuildingsManager.AddBuilding(
                    _constructionItemModel.Construction.ConstructionPlanProperties.BaseBuilding, _currentBuilding);
                _currentBuilding.SetBuildingState(BaseBuilding.BaseBuildingState.Construction);
                _currentBuilding = null;
                HandsController.InstantiatedWeapon = null;
                ReduceItemAmount(1);
            }
        }

        private bool CheckCanBuildHere()
        {
            // The tint starts green and turns red on the first non-terrain hit, so it always
            // matches the returned value.
            BaseBuildingTemplateMaterial.color = Color.green;

            // terrain collider is colliding with template trigger. need to exclude
            int cnt;
            {
                var bd = _currentBuilding.TemplateTrigger.bounds;
                // The box matches the trigger's bounds and sweeps upward by their height; with a
                // buffer of 2, cnt is at most 2.
                cnt = Physics.BoxCastNonAlloc(bd.center, _currentBuilding.TemplateTrigger.bounds.extents, Vector3.up, hits, Quaternion.identity, bd.size.y);
                for (var i = 0; i < cnt; i++)
                {
                    if (hits[i].collider.GetComponent<TerrainCollider>() != null)
                    {
                        continue; // because terrain collider is colliding with bounds
                    }
                    BaseBuildingTemplateMaterial.color = Color.red;
                    return false;
                }
            }
            return true;
        }
    }
}
