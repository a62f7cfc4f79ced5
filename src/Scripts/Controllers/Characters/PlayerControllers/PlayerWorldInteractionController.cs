/*
 * Handles the player's interactions with the world: a ray cast from the screen centre finds the
 * object the camera faces, which is then used, taken into the inventory, or grabbed and carried,
 * and a car or boat is entered and left by parenting the player's transform to its seat.
 * ManualUpdate drives all timed work each frame: dropping the near world item when it is too far,
 * rechecking no-construction zones, refreshing the centre hint text, and turning the use button's
 * press state into a short click or a long tap. State kept between calls is the near world item,
 * the carried moveable object, the current car or boat, and the press timer. The constructor reads
 * the player from the level manager, so that must be set first, and zones and carry points are
 * looked up only once there.
 */
using Controllers.World.Base;
using Controllers.World.Boats;
using Controllers.World.Technics;
using Controllers.World.Water;
using Models.Interactive;
using Models.Interactive.Interfaces;
using System.Collections.Generic;
using UnityEngine;

namespace Controllers.Characters.PlayerControllers
{
    /// <summary>
    /// Player interaction with world items and transport.
    /// </summary>
    public class PlayerWorldInteractionController
    {
        /// <summary>
        /// Item offered by the ground pick-up button; filled by UpdateNearWorldItem only while
        /// empty, cleared when it goes out of range, is collected, or is passed to
        /// ResetNearWorldItem.
        /// </summary>
        public WorldItem NearWorldItem;
        /// <summary>
        /// Both points are found once among the player's PlayerPartMarker children; they stay null
        /// if no marker has that part, and if several do, the last one found is kept.
        /// </summary>
        public GameObject CarryObjectPoint;
        public GameObject InHandWorldObjectPoint;

        /// <summary>
        /// Object being carried after a successful long-tap grab; while set, the next long tap or
        /// PlaceMoveableItemToTheGround places it instead of casting a ray.
        /// </summary>
        private IMoveable _currentMoveableObj;
        /// <summary>
        /// Set from outside through ChangeUseButtonState; UpdateUseButton adds frame time to
        /// _useButtonPressTime while it is true and decides between click and long tap.
        /// </summary>
        private bool _useButtonPressed;
        private float _useButtonPressTime;
        /// <summary>
        /// Seconds the use button must be held to count as a long tap; also the divisor for the
        /// button's fill, so a 0.5 s hold shows it half filled.
        /// </summary>
        private const float UseButtonPressTreshold = 1f;
        /// <summary>
        /// Reach in world units for each of the three centre-screen ray casts: use, hint and long
        /// tap.
        /// </summary>
        private const float USE_OBJECT_DISTANCE = 5f;
        private PlayerViewController _player;
        /// <summary>
        /// Filled once in the constructor, so zones created later are never checked.
        /// </summary>
        private List<Collider> _noConstructionZoneColliders = new List<Collider>();
        /// <summary>
        /// Starts at 1 so the first zone check comes after one second; later checks come every 3
        /// seconds.
        /// </summary>
        private float _constructionZoneCheckTimer = 1f;
        /// <summary>
        /// Reset to 1 after each hint ray cast, so hints refresh about once per second.
        /// </summary>
        private float _interactiveObjHintRaycastTimer = 1f;

        public PlayerWorldInteractionController()
        {
            // Every other member reads _player, so the level manager's Player must already exist
            // when this controller is built.
            _player = GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player;

            //find construction zones
            FindAllNoConstructionZones();

            FindObjectCarryPoint();
        }

        public SceneCarViewController CarViewController { get; set; }

        public SceneBoatViewController SceneBoatViewController { get; set; }

        // point where action will be performed (atm - item usage from ground)
        public Vector3 UsePoint { get; set; }

        // can build flag, set if player is located not in the no-builiding zone
        public bool CanBuild { get; private set; }

        private void FindAllNoConstructionZones()
        {
            // Only zones that carry a Collider are kept; their world bounds are tested later, so
            // each zone counts as its axis-aligned box.
            var noConstructionZones = GameObject.FindObjectsOfType
                <Controllers.World.NoConstructionZoneController>();

            foreach (var zone in noConstructionZones)
            {
                var zoneCollider = zone.GetComponent<Collider>();
                if (zoneCollider != null)
                {
                    _noConstructionZoneColliders.Add(zoneCollider);
                }
            }
        }

        private void FindObjectCarryPoint()
        {
            PlayerPartMarker[] allChildren = _player.gameObject.GetComponentsInChildren<PlayerPartMarker>();
            foreach (var child in allChildren)
            {
                if (child.PlayerPart == PlayerPart.ObjectCarryPoint)
                {
                    CarryObjectPoint = child.gameObject;
                }

                if (child.PlayerPart == PlayerPart.InHandWorldItemPoint)
                {
                    InHandWorldObjectPoint = child.gameObject;
                }
            }
        }

        /// <summary>
        /// Turns the player's CharacterController off so the ray from the camera cannot hit the
        /// player's own capsule, then restores the earlier state instead of forcing it on, which
        /// keeps it off while seated in a vehicle.
        /// </summary>
        public bool RaycastIgnorePlayer(Ray ray, out RaycastHit hitInfo, float dist)
        {
            var prevControllerState = _player.PlayerMovementController.CharacterController.enabled;
            _player.PlayerMovementController.CharacterController.enabled = false;
            bool result = Physics.Raycast(ray, out hitInfo, dist);
            _player.PlayerMovementController.CharacterController.enabled = prevControllerState;
            return result;
        }

        /// <summary>
        /// Short-press handler. Releasing a held item or held world item comes first and ends the
        /// press, so a press while holding never starts a new use; otherwise the centre object is
        /// used, and only if nothing on it can be used is it picked up.
        /// </summary>
        public void UseButtonClicked()
        {
            if (_player.PlayerEquipmentController.StopGrabItem())
            {
                return;
            }

            if (_player.PlayerEquipmentController.StopGrabWorldItem())
            {
                return;
            }

            // Viewport point (0.5, 0.5) is the centre of the screen.
            Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
            RaycastHit hitInfo;

            if (RaycastIgnorePlayer(ray, out hitInfo, USE_OBJECT_DISTANCE) && hitInfo.collider != null)
            {
                var mainGameObject = hitInfo.collider.gameObject;
                // Stored before dispatch so a used object can read where the ray struck it.
                UsePoint = hitInfo.point;

                if (TryUseObject(mainGameObject))
                {
                    return;
                }
                TryToPickUpObject(mainGameObject);
            }
        }

        /// <summary>
        /// sqrDistance is not read; the first item reported that has a holder is kept until
        /// cleared, so a closer item reported later does not replace it.
        /// </summary>
        public void UpdateNearWorldItem(float sqrDistance, WorldItem worldItem)
        {
            if (NearWorldItem == null && worldItem.ItemHolder != null)
            {
                NearWorldItem = worldItem;
            }
        }

        public void ResetNearWorldItem(WorldItem worldItem)
        {
            // Only the stored item clears the slot, so another item leaving range leaves the
            // current one in place.
            if (NearWorldItem != null && NearWorldItem == worldItem)
            {
                NearWorldItem = null;
                UpdatePickUpWorldItemButton();
            }
        }

        // return true if there was a item to be placed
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
                // SqrDistToPlayer is squared, so 30 means a distance of about 5.5 units.
                if (NearWorldItem.SqrDistToPlayer > 30)
                {
                    NearWorldItem = null;
                }
            }

            UpdatePickUpWorldItemButton();
        }

        private IBaseInteractive GetInteractiveObject(GameObject mainGameObject)
        {
            return mainGameObject.GetComponent<IBaseInteractive>();
        }

        private WaterVolumeController GetWaterController(GameObject mainGameObject)
        {
            return mainGameObject.GetComponent<WaterVolumeController>();
        }

        /// <summary>
        /// Components are checked in a fixed order: LockedUsableObject, then IBaseInteractive, then
        /// WaterVolumeController, and the first found handles the use. An interactive whose Use
        /// returns false still counts as handled, so UseButtonClicked will not then try to pick it
        /// up; the player only gets a three-second notification.
        /// </summary>
        private bool TryUseObject(GameObject obj)
        {
            var lockedUsableObject = obj.GetComponent<LockedUsableObject>();
            if (lockedUsableObject != null)
            {
                lockedUsableObject.OnPlayerUseObject();
                return true;
            }

            var interactiveObj = GetInteractiveObject(obj);
            if (interactiveObj != null)
            {
                if (!interactiveObj.Use(_player))
                {
                    _player.PlayerUiController.ShowNotification(Localization.Get("ui-dont_have_skills_to_use"), 3f);
                }
                return true;
            }

            var waterVolumeController = GetWaterController(obj);
            if (waterVolumeController != null)
            {
                var stats = _player.GlobalPlayer.PlayerStatsController.LiveStats;
                // Fresh water fills thirst to its maximum; any other water applies a change of
                // minus a tenth of the maximum, e.g. a maximum of 100 gives -10.
                if (waterVolumeController.FreshWater)
                {
                    stats.Thirst.CurrentValue = stats.Thirst.MaxValue;
                }
                else
                {
                    stats.Thirst.UpdateStat(stats.Thirst.MaxValue * -0.1f);
                }
                SoundManager.Instance.PlayGameFx("drink_water");
                return true;
            }

            return false;
        }

        private bool TryToPickUpObject(GameObject obj)
        {
            var worldItem = obj.GetComponent<WorldItem>();
            if (worldItem != null)
            {
                GrabWorldItem(worldItem);
                return true;
            }

            return false;
        }

        /// <summary>
        /// The text is cleared before each cast so it disappears when nothing with a hint is in
        /// view. With no main camera the timer keeps falling below zero, so the cast runs on the
        /// first frame a camera exists.
        /// </summary>
        public void UpdateInteractiveObjectTextHint(float deltaTime)
        {
            if (_interactiveObjHintRaycastTimer < 0 && Camera.main != null)
            {
                _player.PlayerUiController.SetCenterInfoText(string.Empty);

                Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
                RaycastHit hitInfo;

                if (RaycastIgnorePlayer(ray, out hitInfo, USE_OBJECT_DISTANCE) && hitInfo.collider != null)
                {
                    var mainGameObject = hitInfo.collider.gameObject;
                    ShowObjectHintByCenterScreenText(mainGameObject);
                }

                _interactiveObjHintRaycastTimer = 1;
            }
            else
            {
                _interactiveObjHintRaycastTimer -= deltaTime;
            }
        }

        private void ShowObjectHintByCenterScreenText(GameObject targetGo)
        {
            var interactiveObj = targetGo.GetComponent<IWorldHint>();
            if (interactiveObj != null)
            {
                _player.PlayerUiController.SetCenterInfoText(interactiveObj.GetHint());
            }
        }

        /// <summary>
        /// The first zone whose bounds contain the player's position disables building and ends the
        /// loop; with no zones, building is allowed at the first check. CanBuild stays false until
        /// that first check.
        /// </summary>
        public void UpdateNoConstructionZone(float timeDelta)
        {
            _constructionZoneCheckTimer -= timeDelta;
            if (_constructionZoneCheckTimer <= 0)
            {
                _constructionZoneCheckTimer = 3;
                foreach (var zone in _noConstructionZoneColliders)
                {
                    if (zone.bounds.Contains(_player.CachedTransform.position))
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

        private void UpdatePickUpWorldItemButton()
        {
            if (_player != null && _player.PlayerUiController != null)
            {
                // Null hides the item on the button when no near item with a holder remains.
                _player.PlayerUiController.UpdateGetItemButton(NearWorldItem != null && NearWorldItem.ItemHolder != null ?
                    NearWorldItem.ItemHolder.Item : null);
            }
        }

        /// <summary>
        /// The player is parented to the seat with a zeroed local pose so it rides with the car;
        /// the CharacterController is turned off so it does not fight the parented motion, and jump
        /// velocity is reset so no fall carries into the seat.
        /// </summary>
        public void EnterCar(SceneCarViewController carViewController)
        {
            CarViewController = carViewController;
            _player.CachedTransform.parent = CarViewController.PlayerPlaceInCar.transform;
            _player.CachedTransform.localPosition = Vector3.zero;
            _player.CachedTransform.localRotation = Quaternion.identity;
            _player.PlayerMovementController.CameraPivot.localRotation = Quaternion.identity;
            _player.PlayerCameraFxController.MainCameraShaking.IsShaking = false;
            _player.PlayerMovementController.CharacterController.enabled = false;
            _player.PlayerMovementController.ResetJumpVelocity();
            _player.PlayerEquipmentController.SetCarHands();
            _player.GlobalPlayer.PlayerStatsController.IsInsideVehicle = true;
        }

        public void ExitCar()
        {
            var newPos = CarViewController.ExitPoint.transform.position;
            // Terrain.activeTerrain must exist here, since its height at the exit point decides
            // the exit height.
            var height = Terrain.activeTerrain.SampleHeight(newPos);

            // If the terrain is above a point half a unit under the exit point, the player is set
            // 2.5 units above the terrain; e.g. exit y 10 and terrain 9.8 gives 9.8 > 9.5, so y
            // becomes 12.3.
            if (height > newPos.y - 0.5f)
            {
                // lift by player p.volume height
                newPos.y = height + 2.5f;
            }

            _player.CachedTransform.parent = null;
            _player.CachedTransform.position = newPos;
            _player.CachedTransform.localRotation = Quaternion.identity;
            _player.PlayerMovementController.CameraPivot.localRotation = Quaternion.identity;
            _player.PlayerMovementController.CharacterController.enabled = true;
            // The engine is turned off through the car reference before that reference is cleared
            // on the next line.
            CarViewController.GetGlobalModel().EngineController.TurnOff();
            CarViewController = null;
            _player.PlayerEquipmentController.BackToPreviousItem();
            _player.GlobalPlayer.PlayerStatsController.IsInsideVehicle = false;
        }

        public void EnterBoat(SceneBoatViewController sceneBoatViewController)
        {
            SceneBoatViewController = sceneBoatViewController;
            _player.CachedTransform.parent = SceneBoatViewController.PlayerPlaceInBoat.transform;
            _player.CachedTransform.localPosition = Vector3.zero;
            _player.CachedTransform.localRotation = Quaternion.identity;
            _player.PlayerMovementController.CameraPivot.localRotation = Quaternion.identity;
            _player.PlayerMovementController.CharacterController.enabled = false;
            _player.PlayerMovementController.ResetJumpVelocity();
            _player.PlayerEquipmentController.SetBoatHands();
            _player.GlobalPlayer.PlayerStatsController.IsInsideVehicle = true;
        }

        /// <summary>
        /// Unlike ExitCar, the boat's exit point is used without a terrain height check.
        /// </summary>
        public void ExitBoat()
        {
            _player.CachedTransform.parent = null;
            _player.CachedTransform.position = SceneBoatViewController.ExitPoint.transform.position;
            _player.CachedTransform.localRotation = Quaternion.identity;
            _player.PlayerMovementController.CameraPivot.localRotation = Quaternion.identity;
            _player.PlayerMovementController.CharacterController.enabled = true;
            SceneBoatViewController.TurnOffEngine();
            SceneBoatViewController = null;
            _player.PlayerEquipmentController.BackToPreviousItem();
            _player.GlobalPlayer.PlayerStatsController.IsInsideVehicle = false;
        }

        /// <summary>
        /// The car is checked first; with neither vehicle set nothing happens, which matters
        /// because ExitCar and ExitBoat read their controller without checking it.
        /// </summary>
        public void ExitFromCurrentVehicle()
        {
            if (CarViewController != null)
            {
                ExitCar();
            }
            else if (SceneBoatViewController != null)
            {
                ExitBoat();
            }
        }

        public bool IsPlayerInsideTransport()
        {
            return _player.GlobalPlayer.PlayerStatsController.IsInsideVehicle;
        }

        public void GetItemFromGroundButtonClicked()
        {
            if (NearWorldItem != null)
            {
                GrabWorldItem(NearWorldItem);
            }
        }

        /// <summary>
        /// The near item is refreshed before the use button is handled, so a click in this frame
        /// sees the current NearWorldItem.
        /// </summary>
        public void ManualUpdate(float deltaTime)
        {
            UpdateCurrentNearestWorldItem();
            UpdateNoConstructionZone(deltaTime);
            UpdateInteractiveObjectTextHint(deltaTime);
            UpdateUseButton(deltaTime);
        }

        /// <summary>
        /// Example: holding past 1 s runs OnLongTap, resets the time and forces the pressed flag
        /// off, so releasing afterwards triggers nothing. Releasing at 0.4 s leaves time above zero
        /// with the flag off, so the next update runs one UseButtonClicked and resets the time.
        /// </summary>
        private void UpdateUseButton(float deltaTime)
        {
            if (_useButtonPressed)
            {
                _useButtonPressTime += deltaTime;
                if (_useButtonPressTime > UseButtonPressTreshold)
                {
                    OnLongTap();
                    _useButtonPressTime = 0;
                    _useButtonPressed = false;
                }
                UpdateUseButtonFillAmount();
            }
            else if (_useButtonPressTime > 0)
            {
                UseButtonClicked();
                _useButtonPressTime = 0;
                UpdateUseButtonFillAmount();
            }
        }

        private void UpdateUseButtonFillAmount()
        {
            // The ratio runs from 0 to just above 1 on the frame a long tap fires, then back to 0.
            _player.PlayerUiController.GameScreenView.ActionButtons.UseButton.FillSprite.fillAmount =
                _useButtonPressTime / UseButtonPressTreshold;
        }

        /// <summary>
        /// A long tap first puts down any carried object; otherwise the centre object is used by
        /// long tap if it supports it, or else grabbed if it is moveable.
        /// </summary>
        private void OnLongTap()
        {
            // drop carry objects
            if (_currentMoveableObj != null)
            {
                _currentMoveableObj.Place();
                _currentMoveableObj = null;
                return;
            }
            else
            {
                Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
                RaycastHit hitInfo;

                if (RaycastIgnorePlayer(ray, out hitInfo, USE_OBJECT_DISTANCE) && hitInfo.collider != null)
                {
                    var mainGameObject = hitInfo.collider.gameObject;
                    _player.PlayerUiController.SetCenterInfoText(string.Empty);

                    var longTapUsableObj = mainGameObject.GetComponent<ILongTapInteractive>();
                    if (longTapUsableObj != null)
                    {
                        longTapUsableObj.ByLongTapUse();
                        return;
                    }
                    else
                    {
                        TryToGrabMoveableObject(mainGameObject);
                    }
                }
            }
        }

        /// <summary>
        /// Only a successful Grab stores the object and puts it in the player's hands; a refused
        /// grab changes nothing.
        /// </summary>
        private void TryToGrabMoveableObject(GameObject targetGo)
        {
            var moveable = targetGo.GetComponent<IMoveable>();
            if (moveable != null)
            {
                if (moveable.Grab(_player))
                {
                    _currentMoveableObj = moveable;
                    _player.PlayerEquipmentController.GrabItem(targetGo);
                }
            }
        }

        public void ChangeUseButtonState(bool isPressed)
        {
            _useButtonPressed = isPressed;
        }

        /// <summary>
        /// Going underwater forces the player out of a car only; a boat is left as it is.
        /// </summary>
        public void UnderwaterOn()
        {
            if (CarViewController != null)
            {
                ExitCar();
            }
        }

        private void GrabWorldItem(WorldItem worldItem)
        {
            // do not change world item amount
            var itemHolder = worldItem.ItemHolder;
            // A world item with no holder has nothing to add, so it is ignored and stays in the
            // world.
            if (itemHolder == null)
            {
                return;
            }
            // The amount is read before AddItem and written back after it, so whatever AddItem
            // does to the holder's count, the added-item text and the pooled world item see the
            // first amount.
            var itemAmount = itemHolder.Amount;

            if (_player.GlobalPlayer.InventoryController.PlayerInventory.AddItem(itemHolder))
            {
                worldItem.OnItemCollected();

                itemHolder.Amount = itemAmount;
                _player.PlayerUiController.ShowItemAddedText(itemHolder);
                // Once collected, the world item goes back to the object pool under its item type,
                // and NearWorldItem is cleared if it pointed at it so the ground button cannot
                // offer a pooled object.
                GameManager.Instance.DataManager.MainGameLogic.LevelManager.ObjectPoolController.
                    Push(worldItem.ItemType, worldItem, true);

                if (NearWorldItem == worldItem)
                {
                    NearWorldItem = null;
                }
            }
            else
            {
                // When the inventory refuses the item, the world item stays where it is and only a
                // message is shown.
                _player.PlayerUiController.ShowLogText(Localization.Get("ui-full_inventory"));
            }
        }
    }
}
