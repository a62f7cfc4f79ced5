/*
 * Lets the player carry a building template in the hands, move it around the world and place it.
 * Selecting the item turns construction mode on in the shared construction manager, resets the
 * height offset and, when the item's construction details are initialized, spawns the template
 * prefab into the hands and switches the HUD. Each ManualUpdate puts the template on the terrain
 * point under the screen centre, or on an accepting placer found by repeated raycasts, or back at
 * the carry point. AttackStarted places a foundation on terrain, or any construction on an
 * accepting placer, and uses one item. The manager and template stored on selection are what the
 * later update, rotate, attack and disable calls work on.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Characters.PlayerControllers.PlayerInput;
using Assets.Scripts.Controllers.MainManagers;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models.Items;
using Assets.Scripts.Models.MapConstructions;
using UnityEngine;

namespace Assets.Scripts.Models.PlayerItems.ItemControllers
{
    public class ConstructionItemController : BaseItemController
    {
        /// <summary>
        /// Maximum reach, in world units, of every raycast from the screen centre.
        /// </summary>
        private const float RAYCAST_DISTANCE = 10.0f;

        /// <summary>
        /// Extra height added to the template's snapped height on terrain; the property keeps it
        /// between -1 and 1.
        /// </summary>
        private float _constructionHeightMod;
        private ConstructionManager _constructionManager;
        private ConstructionTemplate _constructionTemplate;

        /////////////////////////////////////////////////////////////////////////////////////

        public float ConstructionHeightMod
        {
            get { return _constructionHeightMod; }
            // Clamping caps the plus and minus buttons: from 0.8, one more +0.2 gives 1, and a
            // further press leaves it at 1.
            set { _constructionHeightMod = Mathf.Clamp(value, -1f, 1); }
        }

        protected override void OnItemWasSelected(ItemHolder itemHolder)
        {
            // The manager is kept in a field so OnControllerDisable can switch construction mode
            // off on the same instance.
            _constructionManager = GameManager.DataManager.MainGameLogic.LevelManager.PlayerConstructionsManager.ConstructionManager;
            _constructionManager.SetConstructionMode(true);

            // Each new selection starts the template at its base height, without the offset from
            // an earlier selection.
            ConstructionHeightMod = 0;

            //Сначала иницилизируем по префабу, который будет держать в руках игрок
            //А потом меняем смодели на обычную конструкцию и уже заполняем ее данными
            if (itemHolder.Item.Construction.ConstructionDetailProperties.Initialized)
            {
                //Иницилизация модели строения которую игрок будет размещать на местности
                HandsController.InstantiatedWeapon = AssetResourcesManager.InstantiateFromReference(
                    itemHolder.Item.PrefabsProperties.TemplatePrefab);
                // The template component is used later for rotation, snapping to placers and the
                // yaw of the placed object.
                _constructionTemplate = HandsController.InstantiatedWeapon.GetComponent<ConstructionTemplate>();
                _constructionTemplate.ResetRotation();

                GameManager.DataManager.MainGameLogic.LevelManager.Player.PlayerUiController.GameScreenView
                    .SetScreenMode("HUD_Construction");
            }
        }

        protected override void OnControllerDisable()
        {
            // Pairs with SetConstructionMode(true) in OnItemWasSelected.
            _constructionManager.SetConstructionMode(false);
        }

        public override void PlusClicked()
        {
            // Each press raises the template by 0.2 until the clamp at 1.
            ConstructionHeightMod += 0.2f;
        }

        public override void MinusClicked()
        {
            ConstructionHeightMod -= 0.2f;
        }

        public override void RotateClicked()
        {
            RotateConstructionItem();
        }

        private void RotateConstructionItem()
        {
            _constructionTemplate.DoLocalRotate();
        }

        public override void ManualUpdate(float deltaTime)
        {
            CheckConstructionTemplateUpdate();
        }

        private void CheckConstructionTemplateUpdate()
        {
            UpdateMainConstructionTemplate();
        }

        private void UpdateMainConstructionTemplate()
        {
            if (SelectedItem.Item.Construction.ConstructionDetailProperties.Initialized)
            {
                //Расчитываем позицию обычного объекта
                var trans = HandsController.InstantiatedWeapon.transform;
                var constructionDetail = SelectedItem.Item.Construction.ConstructionDetailProperties;
                // Viewport point (0.5, 0.5) is the screen centre, so the ray runs through the
                // middle of the player's view.
                var camRay = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0.0f));
                RaycastHit hit;
                // Only a terrain hit places the template freely; any other hit goes on to the
                // placer search.
                if (Player.WorldInteractionController.RaycastIgnorePlayer(camRay, out hit, RAYCAST_DISTANCE)
                    && hit.collider is TerrainCollider)
                {
                    //Если удается найти местность, то начинаем рисоватья
                    trans.position = hit.point;
                    // The world position is set from the hit, then the local y is floored, raised
                    // by 2 and offset, e.g. a local y of 3.7 with offset -0.4 becomes 3, then 5,
                    // then 4.6.
                    var pos = trans.localPosition;
                    pos.y = Mathf.FloorToInt(pos.y);
                    pos.y = pos.y + 2;
                    pos.y = pos.y + ConstructionHeightMod;
                    trans.localPosition = pos;
                    // Returning here keeps the template from being sent back to the carry point
                    // below.
                    return;
                }

                // Off terrain, the template snaps to the first placer along the ray that accepts
                // this construction type, if SetCurrentPlacer reports success.
                var constructionPlacer = RaycastWhileNotFoundConstructionPlacer(camRay, RAYCAST_DISTANCE,
                    constructionDetail.ConstructionTypeName);
                if (_constructionTemplate.SetCurrentPlacer(constructionPlacer)) return;
            }
            // Reached when the details are not initialized, the terrain was not hit and no placer
            // took the template.
            ResetTemplatePositionToCarryPoint();
        }

        private void ResetTemplatePositionToCarryPoint()
        {
            HandsController.InstantiatedWeapon.transform.position = Player.WorldInteractionController.CarryObjectPoint.transform.position;
            _constructionTemplate.ResetRotation();
        }

        public override void AttackStarted()
        {
            // When building is not allowed, only a localized message is shown and nothing is
            // placed.
            if (!Player.WorldInteractionController.CanBuild)
            {
                Player.PlayerUiController.ShowLogText(Localization.Get("ui-you_cant_build_here"));
                return;
            }

            PlaceMainConstructionObject();
        }

        private void PlaceMainConstructionObject()
        {
            var constructionDetail = SelectedItem.Item.Construction.ConstructionDetailProperties;
            if (constructionDetail.Initialized)
            {
                var camRay = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0.0f));

                RaycastHit hit;

                // Terrain placement is open only to foundations; other types fall to the placer
                // search, which returns null when its first hit is terrain.
                if (Player.WorldInteractionController.RaycastIgnorePlayer(camRay, out hit, RAYCAST_DISTANCE)
                    && hit.collider is TerrainCollider
                    && constructionDetail.ConstructionType == ConstructionObjectType.Foundation)
                {
                    //Можно поставить на местность объект, только если это фундамент
                    Player.GameManager.DataManager.MainGameLogic.LevelManager.PlayerConstructionsManager
                        .ConstructionManager.PlaceConstructionObjectFromTemplate(
                            HandsController.InstantiatedWeapon, SelectedItem.Item);
                    // One item is used for each object placed.
                    ReduceItemAmount(1);
                }
                else
                {
                    var constructionPlacer = RaycastWhileNotFoundConstructionPlacer(camRay, RAYCAST_DISTANCE,
                        constructionDetail.ConstructionTypeName);

                    if (constructionPlacer != null)
                    {
                        var constructionManager =
                            Player.GameManager.DataManager.MainGameLogic.LevelManager.PlayerConstructionsManager
                                .ConstructionManager;

                        // The template's current yaw is passed on, so the placed object keeps the
                        // rotation chosen with the rotate button.
                        constructionManager.PlaceConstructionObjectOnSelectedPlacer(constructionPlacer,
                            SelectedItem.Item,
                            _constructionTemplate.CachedTransform.eulerAngles.y);
                        ReduceItemAmount(1);
                    }
                }
            }
        }

        /// <summary>
        /// Casts the same ray up to maxIterations times, turning off each collider of a placer that
        /// rejects this type, or of a custom placer, so the next cast passes through it. It returns
        /// the first accepting placer, or null on a miss, on terrain, on any other collider or when
        /// the iterations run out. With the default of 4: a rejecting placer and then a custom
        /// placer are turned off, the third cast finds an accepting placer, and both colliders are
        /// turned back on before it is returned.
        /// </summary>
        public ConstructionPartPlacer RaycastWhileNotFoundConstructionPlacer(Ray ray, float dist,
            string constructionTypeName, int maxIterations = 4)
        {
            var iteration = maxIterations;
            RaycastHit hit;
            // Records every collider turned off, so each exit can turn them back on; left off,
            // they would stop blocking later raycasts.
            var skippedColliders = new System.Collections.Generic.List<Collider>();
            for (; iteration > 0; iteration--)
            {
                if (Player.WorldInteractionController.RaycastIgnorePlayer(ray, out hit, dist))
                {
                    if (hit.collider is TerrainCollider)
                    {
                        foreach (var collider in skippedColliders) collider.enabled = true;
                        return null;
                    }

                    var constructionPlacer = hit.collider.gameObject.GetComponent<ConstructionPartPlacer>();
                    if (constructionPlacer != null)
                    {
                        if (constructionPlacer.CanPlaceHere(constructionTypeName))
                        {
                            foreach (var collider in skippedColliders) collider.enabled = true;
                            return constructionPlacer;
                        }
                        else
                        {
                            // The rejecting placer's collider is turned off so the next cast
                            // reaches whatever is behind it.
                            skippedColliders.Add(hit.collider);
                            hit.collider.enabled = false;
                        }
                    }
                    else
                    {
                        var constructionCustomPlacer = hit.collider.gameObject.GetComponent<ConstructionCustomPartPlacer>();
                        if (constructionCustomPlacer != null)
                        {
                            skippedColliders.Add(hit.collider);
                            hit.collider.enabled = false;
                        }
                        else
                        {
                            foreach (var collider in skippedColliders) collider.enabled = true;
                            return null;
                        }
                    }
                }
                else
                {
                    foreach (var collider in skippedColliders) collider.enabled = true;
                    return null;
                }
            }

            // Reached only after all iterations; the colliders are turned back on here too.
            foreach (var collider in skippedColliders)
                collider.enabled = true;

            return null;
        }
    }
}
