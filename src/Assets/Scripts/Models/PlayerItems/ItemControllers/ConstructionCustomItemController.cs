/*
 * Item logic for placing custom constructions onto existing structures. Selecting the item turns
 * construction mode on and, if the item has initialized custom-construction data, spawns its
 * template prefab in the hands. Each ManualUpdate casts a ray from the screen centre. It snaps the
 * template to the first part placer that accepts this construction type, or moves it back to the
 * player's carry point. AttackStarted repeats that search and places the object there, using up
 * one item. Disabling turns construction mode off again.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models.Items;
using Assets.Scripts.Models.MapConstructions;
using UnityEngine;

namespace Assets.Scripts.Models.PlayerItems.ItemControllers
{
    public class ConstructionCustomItemController : BaseItemController
    {
        /// <summary>
        /// Yaw in degrees set by RotateClicked. It resets to 0 on each selection and grows by 90
        /// per click, so three clicks give 270.
        /// </summary>
        private float _constructionAngle;

        private ConstructionManager _constructionManager;

        /// <summary>
        /// Длина рейкаста в ходе самого начала проверки
        /// </summary>
        private const float RAYCAST_DISTANCE = 10f;

        protected override void OnItemWasSelected(ItemHolder itemHolder)
        {
            _constructionManager = GameManager.DataManager.MainGameLogic.LevelManager.PlayerConstructionsManager.ConstructionManager;
            _constructionManager.SetConstructionMode(true);
            _constructionAngle = 0f;

            if (itemHolder.Item.Construction.ConstructionCustomProperties.Initialized)
            {
                HandsController.InstantiatedWeapon = AssetResourcesManager.InstantiateFromReference(itemHolder.Item.PrefabsProperties.TemplatePrefab);
                GameManager.DataManager.MainGameLogic.LevelManager.Player.PlayerUiController.GameScreenView.SetScreenMode("HUD_Simple");
            }
        }

        protected override void OnControllerDisable()
        {
            _constructionManager.SetConstructionMode(false);
        }

        public override void RotateClicked()
        {
            RotateConstructionItem();
        }

        private void RotateConstructionItem()
        {
            // This rotation holds only while no placer is hit, because the next update copies the
            // placer's rotation over it.
            _constructionAngle += 90f;
            UpdateConstructionRotation(HandsController.InstantiatedWeapon.transform);
        }

        public override void ManualUpdate(float deltaTime)
        {
            CheckConstructionTemplateUpdate();
        }

        private void CheckConstructionTemplateUpdate()
        {
            UpdateCustomConstructionTemplate();
        }

        private void UpdateCustomConstructionTemplate()
        {
            if (SelectedItem.Item.Construction.ConstructionCustomProperties.Initialized)
            {
                Transform templateTransform = HandsController.InstantiatedWeapon.transform;
                ItemPropertiesConstructionCustom constructionCustomProperties = SelectedItem.Item.Construction.ConstructionCustomProperties;

                Ray ray = UnityEngine.Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
                Vector3? hitPos;

                // The search looks past placers that reject this type, with up to 4 casts by
                // default.
                ConstructionCustomPartPlacer placerHit = RaycastWhileNotFoundConstructionCustomPlacer(ray, RAYCAST_DISTANCE, constructionCustomProperties.ConstructionTypeName, out hitPos);

                if (placerHit != null)
                {
                    // "wallplaced" items follow the exact hit point on the placer, keeping the
                    // placer's rotation, and fall back to the placer position if there is no hit
                    // point. Any other type snaps to the placer's own position and rotation.
                    if (constructionCustomProperties.ConstructionTypeName == "wallplaced")
                    {
                        templateTransform.rotation = placerHit.transform.rotation;
                        templateTransform.position = !hitPos.HasValue ? placerHit.transform.position : hitPos.Value;
                    }
                    else
                    {
                        templateTransform.position = placerHit.transform.position;
                        templateTransform.rotation = placerHit.transform.rotation;
                    }
                }
                else
                {
                    ResetTemplatePositionToCarryPoint();
                }
            }
            else
            {
                ResetTemplatePositionToCarryPoint();
            }
        }

        /// <summary>
        /// Only the position is reset, so the template keeps its last rotation while carried.
        /// </summary>
        private void ResetTemplatePositionToCarryPoint()
        {
            HandsController.InstantiatedWeapon.transform.position = Player.WorldInteractionController.CarryObjectPoint.transform.position;
        }

        private void UpdateConstructionRotation(Transform constructionTransform)
        {
            // Only Y is replaced. The X and Z of the current local rotation are kept.
            Vector3 eulerAngles = constructionTransform.localEulerAngles;
            eulerAngles.y = _constructionAngle;
            constructionTransform.localEulerAngles = eulerAngles;
        }

        public override void AttackStarted()
        {
            // CanBuild is checked before any raycast, so nothing is placed or used up when it
            // fails.
            if (!Player.WorldInteractionController.CanBuild)
            {
                Player.PlayerUiController.ShowLogText(Localization.Get("ui-you_cant_build_here"));
                return;
            }

            PlaceCustomConstructionObject();
        }

        private void PlaceCustomConstructionObject()
        {
            ItemPropertiesConstructionCustom constructionCustomProperties = SelectedItem.Item.Construction.ConstructionCustomProperties;

            if (constructionCustomProperties.Initialized)
            {
                Ray ray = UnityEngine.Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
                Vector3? hitPos;

                ConstructionCustomPartPlacer placerHit = RaycastWhileNotFoundConstructionCustomPlacer(ray, RAYCAST_DISTANCE,
                    constructionCustomProperties.ConstructionTypeName, out hitPos);

                if (placerHit != null)
                {
                    // Wall-placed objects need both an accepting placer and the template's
                    // CanInstall. If the template refuses, the press does nothing and no item is
                    // used.
                    if (constructionCustomProperties.ConstructionTypeName == "wallplaced")
                    {
                        ConstructionCustomTemplate template = HandsController.InstantiatedWeapon.GetComponent<ConstructionCustomTemplate>();
                        if (template.CanInstall)
                        {
                            placerHit.MainObject.PlaceCustomObject(SelectedItem.Item, placerHit, hitPos);
                            ReduceItemAmount(1);
                        }
                    }
                    else
                    {
                        // Other types pass a null hit point, matching the preview, which snaps
                        // them to the placer itself.
                        hitPos = null;
                        placerHit.MainObject.PlaceCustomObject(SelectedItem.Item, placerHit, hitPos);
                        ReduceItemAmount(1);
                    }
                }
            }
        }


        /// <summary>
        /// Casts the same ray up to maxIterations times. Each time it hits a placer that cannot
        /// take this type, or a ConstructionPartPlacer, it disables that collider so the next cast
        /// passes through. It returns null on terrain, on any other collider, or when nothing is
        /// hit, and it re-enables every disabled collider before each return. Example with the
        /// default 4: a rejecting placer, then a part placer, then an accepting placer returns the
        /// third hit after disabling and restoring two colliders. hitPos is the last hit point, or
        /// Vector3.zero when the last cast misses or the casts run out.
        /// </summary>
        public ConstructionCustomPartPlacer RaycastWhileNotFoundConstructionCustomPlacer(Ray ray, float dist, string constructionCustomTypeName, out Vector3? hitPos, int maxIterations = 4)
        {
            int iteration = maxIterations;
            RaycastHit hit;
            // Colliders switched off during the search. The list lets every exit turn them back
            // on.
            List<Collider> hittedColliderTmp = new List<Collider>();
            while (iteration > 0)
            {
                if (Player.WorldInteractionController.RaycastIgnorePlayer(ray, out hit, dist))
                {
                    hitPos = hit.point;

                    // Terrain ends the search at once, since there is nothing to look through it
                    // to.
                    if (hit.collider is TerrainCollider)
                    {
                        foreach (Collider collider in hittedColliderTmp)
                        {
                            collider.enabled = true;
                        }
                        return null;
                    }

                    ConstructionCustomPartPlacer placerHit = hit.collider.gameObject.GetComponent<ConstructionCustomPartPlacer>();
                    if (placerHit != null)
                    {
                        if (placerHit.CanPlaceHere(constructionCustomTypeName))
                        {
                            foreach (Collider collider in hittedColliderTmp)
                            {
                                collider.enabled = true;
                            }
                            return placerHit;
                        }

                        hittedColliderTmp.Add(hit.collider);
                        hit.collider.enabled = false;
                    }
                    else
                    {
                        // Ordinary construction parts are looked through, just like rejecting
                        // placers.
                        ConstructionPartPlacer partPlacerHit = hit.collider.gameObject.GetComponent<ConstructionPartPlacer>();
                        if (partPlacerHit != null)
                        {
                            hittedColliderTmp.Add(hit.collider);
                            hit.collider.enabled = false;
                        }
                        else
                        {
                            foreach (Collider collider in hittedColliderTmp)
                            {
                                collider.enabled = true;
                            }
                            return null;
                        }
                    }
                }
                else
                {
                    hitPos = Vector3.zero;
                    foreach (Collider collider in hittedColliderTmp)
                    {
                        collider.enabled = true;
                    }
                    return null;
                }

                // Only casts that disabled a collider reach this point, and each one uses up one
                // iteration.
                iteration--;
            }

            hitPos = Vector3.zero;
            foreach (Collider collider in hittedColliderTmp)
            {
                collider.enabled = true;
            }
            return null;
        }
    }
}
