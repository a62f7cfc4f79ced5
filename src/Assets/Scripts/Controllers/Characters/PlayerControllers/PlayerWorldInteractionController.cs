/*
 * Handles how the player acts on the world through a ray cast from the screen centre. A short tap
 * on the use button uses or picks up the target, and holding it past one second runs a long-tap
 * action or grabs and places a moveable object. It also tracks a nearby ground item for the
 * pick-up button and a nearby animal for auto-aim, shows a name hint for whatever is under the
 * crosshair, and checks no-construction zones on a timer. Entering and leaving a car or boat works
 * by parenting the player to the vehicle's seat. ManualUpdate drives all of this each frame, in a
 * fixed order.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers.Characters.LifeForm;
using Assets.Scripts.Controllers.World;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Controllers.World.Boats;
using Assets.Scripts.Controllers.World.Technics;
using Assets.Scripts.Models;
using Assets.Scripts.Models.Interactive;
using Assets.Scripts.Models.Interactive.Interfaces;
using UnityEngine;

namespace Assets.Scripts.Controllers.Characters.PlayerControllers
{
    public class PlayerWorldInteractionController
    {
        /// <summary>
        /// Set by UpdateNearWorldItem, and cleared once it moves past 30 squared units, when it is
        /// collected, or when it has no item holder at pick-up.
        /// </summary>
        public WorldItem NearWorldItem;
        /// <summary>
        /// Filled only while AutoAimMode is on; switching the mode off leaves the last value in
        /// place.
        /// </summary>
        public BasicLifeForm NearAnimal;

        public MainCarController CarController { get; set; }
        public BoatController BoatController { get; set; }
        public Vector3 UsePoint { get; set; }
        /// <summary>
        /// Points at the HandAnchor part of the player; if several markers match, the last one
        /// found wins, and with none it stays null.
        /// </summary>
        public GameObject CarryObjectPoint;
        /// <summary>
        /// Starts false and is first set by the zone check about one second in.
        /// </summary>
        public bool CanBuild { get; private set; }
        public bool AutoAimMode { get; set; }

        private PlayerViewController _player;
        /// <summary>
        /// Filled once in the constructor, so only zones present at that moment are checked.
        /// </summary>
        private readonly List<Collider> _noConstructionZoneColliders = new List<Collider>();
        /// <summary>
        /// The object currently held; while it is set, the next tap or long tap places it instead
        /// of doing anything else.
        /// </summary>
        private IMoveable _currentMoveableObj;
        
        /// <summary>
        /// The first zone check comes after one second, and later checks every three seconds.
        /// </summary>
        private float _constructionZoneCheckTimer = 1f;
        private float _interactiveObjHintRaycastTimer = 1f;
        private bool _useButtonPressed;
        /// <summary>
        /// Hold time in seconds; a value above zero after release means the press was a short tap.
        /// </summary>
        private float _useButtonPressTime;
        private const float UseButtonPressTreshold = 1f;
        private const float USE_OBJECT_DISTANCE = 5f;

        public PlayerWorldInteractionController()
        {
            _player = GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player;
            FindAllNoConstructionZones();
            FindObjectCarryPoint();
        }

        private void FindAllNoConstructionZones()
        {
            NoConstructionZoneController[] noConstructionZones =
                Object.FindObjectsOfType<NoConstructionZoneController>();

            foreach (var zone in noConstructionZones)
            {
                Collider collider = zone.GetComponent<Collider>();

                if (collider != null)
                {
                    _noConstructionZoneColliders.Add(collider);
                }
            }
        }

        private void FindObjectCarryPoint()
        {
            PlayerPartMarker[] parts = _player.gameObject.GetComponentsInChildren<PlayerPartMarker>();

            foreach (var partMarker in parts)
            {
                if (partMarker.PlayerPart == PlayerPartMarker.PartType.HandAnchor)
                {
                    CarryObjectPoint = partMarker.gameObject;
                }
            }
        }

        /// <summary>
        /// Turns off the player's CharacterController so the ray cannot hit the player's own
        /// capsule, then restores the earlier state instead of forcing it on, which keeps it off
        /// while the player sits in a vehicle.
        /// </summary>
        public bool RaycastIgnorePlayer(Ray ray, out RaycastHit hitInfo, float dist)
        {
            var playerEnable = _player.PlayerMovementController.CharacterController.enabled;
            _player.PlayerMovementController.CharacterController.enabled = false;
            var result = Physics.Raycast(ray, out hitInfo, dist);
            _player.PlayerMovementController.CharacterController.enabled = playerEnable;
            return result;
        }

        /// <summary>
        /// Placing a held object comes first; otherwise the centre-screen ray reaches up to 5
        /// units, and using the object is tried before picking it up.
        /// </summary>
        public void UseButtonClicked()
        {
            if (PlaceMoveableItemToTheGround())
                return;

            Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0f));

            RaycastHit hit;
            if (RaycastIgnorePlayer(ray, out hit, USE_OBJECT_DISTANCE) && hit.collider != null)
            {
                GameObject go = hit.collider.gameObject;
                UsePoint = hit.point;

                if (TryUseObject(go)) return;
                TryToPickUpObject(go);
            }
        }

        /// <summary>
        /// Latches the first candidate within 20 squared units (about 4.5 units) and keeps it until
        /// it passes 30, so the item shown is not always the closest one and does not flicker at
        /// the edge.
        /// </summary>
        public void UpdateNearWorldItem(float sqrDistance, WorldItem worldItem)
        {
            if (NearWorldItem == null)
            {
                if (worldItem.ItemHolder != null && sqrDistance < 20)
                {
                    NearWorldItem = worldItem;
                }
            }
        }

        /// <summary>
        /// Returns true when an object was placed, so the caller can stop there.
        /// </summary>
        public bool PlaceMoveableItemToTheGround()
        {
            if (_currentMoveableObj != null)
            {
                _currentMoveableObj.Place();
                _currentMoveableObj = null;
                return true;
            }

            return false;
        }

        public void UpdateCurrentNearestWorldItem()
        {
            if (NearWorldItem != null)
            {
                if(NearWorldItem.SqrDistToPlayer > 30)
                    NearWorldItem = null;
            }

            UpdatePickUpWorldItemButton();
        }

        private IBaseInteractive GetInteractiveObject(GameObject mainGameObject)
        {
            return mainGameObject.GetComponent<IBaseInteractive>();
        }

        private WaterVolumeController GethWaterController(GameObject mainGameObject)
        {
            return mainGameObject.GetComponent<WaterVolumeController>();
        }

        /// <summary>
        /// Checked in order: locked object, interactive object, then water. A failed Use still
        /// returns true after showing the no-skills message, so no pick-up is tried.
        /// </summary>
        private bool TryUseObject(GameObject obj)
        {
            var lockedObject = obj.GetComponent<LockedUsableObject>();
            if (lockedObject != null)
            {
                lockedObject.OnPlayerUseObject();
                return true;
            }

            IBaseInteractive interactiveObject = GetInteractiveObject(obj);

            if (interactiveObject != null)
            {
                if (!interactiveObject.Use(_player))
                {
                    _player.PlayerUiController.ShowLogText(Localization.Get("ui-dont_have_skills_to_use"));
                }
                return true;
            }

            WaterVolumeController waterVolumeController = GethWaterController(obj);

            if (waterVolumeController != null)
            {
                // Fresh water fills thirst to the maximum, while any other water lowers it by a
                // tenth of the maximum (max 100 gives UpdateStat(-10)); the drink sound plays in
                // both cases.
                if (waterVolumeController.FreshWater == true)
                {
                    _player.PlayerStatsController.LiveStats.Thirst.CurrentValue =
                        _player.PlayerStatsController.LiveStats.Thirst.MaxValue;
                }
                else
                {
                    _player.PlayerStatsController.LiveStats.Thirst.UpdateStat(
                        _player.PlayerStatsController.LiveStats.Thirst.MaxValue * -0.1f);
                }

                SoundManager.Instance.PlayGameFx("drink_water", 0f, 1f, false);
                return true;
            }

            return false;
        }

        private bool TryToPickUpObject(GameObject obj)
        {
            WorldItem worldItem = obj.GetComponent<WorldItem>();

            if (worldItem != null)
            {
                GrabWorldItem(worldItem);
                return true;
            }

            return false;
        }

        /// <summary>
        /// About once a second it clears the centre text, then sets it again only if the ray hits
        /// something, so empty space leaves the text blank until the next check.
        /// </summary>
        public void UpdateInteractiveObjectTextHint(float deltaTime)
        {
            if (_interactiveObjHintRaycastTimer < 0 && Camera.main != null)
            {
                _player.PlayerUiController.SetCenterInfoText(string.Empty);
                Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0f));

                RaycastHit hit;
                if (RaycastIgnorePlayer(ray, out hit, USE_OBJECT_DISTANCE) && hit.collider != null)
                {
                    GameObject income = hit.collider.gameObject;

                    ShowObjectHintByCenterScreenText(income);
                }

                _interactiveObjHintRaycastTimer = 1f;
            }
            else
            {
                _interactiveObjHintRaycastTimer -= deltaTime;
            }
        }

        /// <summary>
        /// The checks run in sequence and each overwrites the text, so a box name wins over an item
        /// name on the same object; an item with an empty localized name falls back to its
        /// ItemType.
        /// </summary>
        private void ShowObjectHintByCenterScreenText(GameObject targetGo)
        {
            var groundProducer = targetGo.GetComponent<ResourceProducer>();
            if (groundProducer != null)
            {
                _player.PlayerUiController.SetCenterInfoText(groundProducer.ProducerType.ToString());
            }

            var groundItem = targetGo.GetComponent<WorldItem>();
            if (groundItem != null && groundItem.ItemHolder != null)
            {
                _player.PlayerUiController.SetCenterInfoText(!string.IsNullOrEmpty(groundItem.ItemHolder.Item.BaseProperties.LocalizedName)
                    ? Localization.Get(groundItem.ItemHolder.Item.BaseProperties.LocalizedName)
                    : groundItem.ItemType);
            }

            var inventoryBox = targetGo.GetComponent<InventoryBox>();
            if (inventoryBox != null)
            {
                _player.PlayerUiController.SetCenterInfoText(inventoryBox.Name);
            }
        }

        /// <summary>
        /// Tests the player's position against each zone collider's axis-aligned bounds, not its
        /// exact shape. The first zone that contains the player blocks building and ends the check.
        /// </summary>
        public void UpdateNoConstructionZone(float timeDelta)
        {
            _constructionZoneCheckTimer -= timeDelta;
            if (_constructionZoneCheckTimer <= 0)
            {
                _constructionZoneCheckTimer = 3f;

                foreach (Collider zoneCollider in _noConstructionZoneColliders)
                {
                    if (zoneCollider.bounds.Contains(_player.CachedTransform.position))
                    {
                        CanBuild = false;
                        EnableNoConstructionUiMarker(true);

                        return;
                    }
                }

                CanBuild = true;
                EnableNoConstructionUiMarker(false);
            }
        }

        private void EnableNoConstructionUiMarker(bool isEnabled)
        {
            if (_player != null && _player.PlayerUiController != null)
            {
                _player.PlayerUiController.EnableNoConstructionMarker(isEnabled);
            }
        }

        /// <summary>
        /// Passing null hides the pick-up button when there is no nearby item or it has no holder.
        /// </summary>
        private void UpdatePickUpWorldItemButton()
        {
            if (_player != null && _player.PlayerUiController != null)
            {
                _player.PlayerUiController.UpdateGetItemButton(NearWorldItem != null && NearWorldItem.ItemHolder != null
                    ? NearWorldItem.ItemHolder.Item
                    : null);
            }
        }

        /// <summary>
        /// The player is snapped to the seat's origin and the CharacterController is turned off, so
        /// movement code does not fight the parent transform.
        /// </summary>
        public void EnterCar(MainCarController carController)
        {
            CarController = carController;
            _player.CachedTransform.parent = CarController.PlayerPlaceInCar.transform;
            _player.CachedTransform.localPosition = Vector3.zero;
            _player.CachedTransform.localRotation = Quaternion.identity;
            _player.PlayerMovementController.CameraPivot.localRotation = Quaternion.identity;
            _player.PlayerMovementController.CharacterController.enabled = false;
            _player.PlayerEquipmentController.SetCarHands();
        }

        /// <summary>
        /// The car reference is read before it is cleared. If the terrain is higher than half a
        /// unit below the exit point, the player is lifted to 2.5 units above the terrain: for
        /// example, an exit at y 10 over terrain at 9.8 gives y 12.3. This needs an active terrain.
        /// </summary>
        public void ExitCar()
        {
            _player.CachedTransform.parent = null;
            
            var exitPoint = CarController.ExitPoint.transform.position;
            var terrainPoint = Terrain.activeTerrain.SampleHeight(exitPoint);
            
            if (terrainPoint > exitPoint.y - 0.5f)
            {
                exitPoint.y = terrainPoint + 2.5f;
            }
            
            _player.CachedTransform.position = exitPoint;

            _player.CachedTransform.localRotation = Quaternion.identity;
            _player.PlayerMovementController.CameraPivot.localRotation = Quaternion.identity;
            _player.PlayerMovementController.CharacterController.enabled = true;
            CarController = null;
            _player.PlayerEquipmentController.BackToPreviousItem();
        }

        public void EnterBoat(BoatController boatController)
        {
            BoatController = boatController;
            _player.CachedTransform.parent = BoatController.PlayerPlaceInBoat.transform;
            _player.CachedTransform.localPosition = Vector3.zero;
            _player.CachedTransform.localRotation = Quaternion.identity;
            _player.PlayerMovementController.CameraPivot.localRotation = Quaternion.identity;
            _player.PlayerMovementController.CharacterController.enabled = false;
            _player.PlayerEquipmentController.SetBoatHands();
        }

        /// <summary>
        /// Boats get no terrain height check, and the engine is switched off before the reference
        /// is dropped.
        /// </summary>
        public void ExitBoat()
        {
            _player.CachedTransform.parent = null;
            _player.CachedTransform.position = BoatController.ExitPoint.transform.position;
            _player.CachedTransform.localRotation = Quaternion.identity;
            _player.PlayerMovementController.CameraPivot.localRotation = Quaternion.identity;
            _player.PlayerMovementController.CharacterController.enabled = true;
            BoatController.BoatEngine.TurnOff();
            BoatController = null;
            _player.PlayerEquipmentController.BackToPreviousItem();
        }

        public bool IsPlayerInsideTransport()
        {
            return CarController != null || BoatController != null;
        }

        public void GetItemFromGroundButtonClicked()
        {
            if (NearWorldItem != null)
            {
                GrabWorldItem(NearWorldItem);
            }
        }

        /// <summary>
        /// Uses the same latching as ground items: an animal is picked within 64 squared units (8
        /// units) and dropped by UpdateAutoAim beyond 100 (10 units) or on death.
        /// </summary>
        public void UpdateNearAnimal(float sqrDistance, BasicLifeForm animal)
        {
            if (AutoAimMode)
            {
                if (NearAnimal == null)
                {
                    if (sqrDistance < 64)
                    {
                        NearAnimal = animal;
                    }
                }
            }
        }

        public void UpdateAutoAim()
        {
            if (AutoAimMode)
            {
                if (NearAnimal != null)
                {
                    if (NearAnimal.SqrDistanceToPlayer > 100 || NearAnimal.IsAlive() == false)
                    {
                        NearAnimal = null;
                    }
                }
            }
        }

        /// <summary>
        /// Stale targets are dropped before the pick-up button refreshes, and the use button is
        /// handled last.
        /// </summary>
        public void ManualUpdate(float deltaTime)
        {
            UpdateAutoAim();
            UpdateCurrentNearestWorldItem();
            UpdateNoConstructionZone(deltaTime);
            UpdateInteractiveObjectTextHint(deltaTime);
            UpdateUseButton(deltaTime);
        }

        /// <summary>
        /// Holding builds up time, and crossing one second fires the long tap once and resets the
        /// timer, so no click follows on release. Releasing earlier, for example after 0.4 s, fires
        /// UseButtonClicked instead.
        /// </summary>
        private void UpdateUseButton(float deltaTime)
        {
            if (_useButtonPressed)
            {
                _useButtonPressTime += deltaTime;
                if (_useButtonPressTime > UseButtonPressTreshold)
                {
                    OnLongTap();
                    _useButtonPressTime = 0f;
                    _useButtonPressed = false;
                }

                UpdateUseButtonFillAmount();
            }
            else
            {
                if (_useButtonPressTime > 0)
                {
                    UseButtonClicked();
                    _useButtonPressTime = 0;
                    UpdateUseButtonFillAmount();
                }
            }
        }

        /// <summary>
        /// Shows hold progress as a fraction of the threshold: 0.5 s of holding gives 0.5.
        /// </summary>
        private void UpdateUseButtonFillAmount()
        {
            _player.PlayerUiController.GameScreenView.ActionButtons.UseButton.FillSprite.fillAmount =
                _useButtonPressTime / UseButtonPressTreshold;
        }

        /// <summary>
        /// A held object is placed first. Otherwise a long-tap interactive target takes priority
        /// over trying to grab a moveable one.
        /// </summary>
        private void OnLongTap()
        {
            if (_currentMoveableObj != null)
            {
                _currentMoveableObj.Place();
                _currentMoveableObj = null;
                return;
            }

            Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0f));

            RaycastHit hit;
            if (RaycastIgnorePlayer(ray, out hit, 5f) && hit.collider != null)
            {
                GameObject hittedGo = hit.collider.gameObject;

                _player.PlayerUiController.SetCenterInfoText(string.Empty);

                ILongTapInteractive longTapInteractive = hittedGo.GetComponent<ILongTapInteractive>();
                if (longTapInteractive != null)
                {
                    longTapInteractive.ByLongTapUse();
                }
                else
                {
                    TryToGrabMoveableObject(hittedGo);
                }
            }
        }

        /// <summary>
        /// The object becomes the held one only when Grab succeeds, and the equipment controller
        /// then puts it in hand.
        /// </summary>
        private void TryToGrabMoveableObject(GameObject targetGo)
        {
            var moveableObject = targetGo.GetComponent<Models.Interactive.Interfaces.IMoveable>();
            if (moveableObject != null)
            {
                if (moveableObject.Grab(_player))
                {
                    _currentMoveableObj = moveableObject;
                    _player.PlayerEquipmentController.GrabItem(targetGo);
                }
            }
        }

        public void ChangeUseButtonState(bool isPressed)
        {
            _useButtonPressed = isPressed;
        }

        /// <summary>
        /// Only the car is left when going underwater; a boat stays occupied.
        /// </summary>
        public void UnderwaterOn()
        {
            if (CarController != null)
            {
                ExitCar();
            }
        }

        /// <summary>
        /// Amount is saved before AddItem and written back after OnItemCollected, so the added-item
        /// message shows the amount picked up even if those calls change it. The world object then
        /// goes back to the pool under its ItemType, and NearWorldItem is cleared if it pointed at
        /// this item.
        /// </summary>
        private void GrabWorldItem(WorldItem worldItem)
        {
            ItemHolder itemHolder = worldItem.ItemHolder;
            if (itemHolder == null)
            {
                return;
            }
            var itemAmount = itemHolder.Amount;
            if (_player.InventoryController.PlayerInventory.AddItem(itemHolder) == true)
            {
                worldItem.OnItemCollected();
                itemHolder.Amount = itemAmount;
                _player.PlayerUiController.ShowItemAddedText(itemHolder);
                GameManager.Instance.DataManager.MainGameLogic.LevelManager.ObjectPoolController.Push(
                    worldItem.ItemType, worldItem, true);
                if (NearWorldItem == worldItem)
                {
                    NearWorldItem = null;
                }
            }
            else
            {
                _player.PlayerUiController.ShowLogText(Localization.Get("ui-full_inventory"));
            }
        }
    }
}
