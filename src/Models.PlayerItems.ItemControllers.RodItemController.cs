/*
 * Runs a fishing rod. A rope line hangs from the rod tip to a point 3 units below it, or to the
 * water surface when a downward ray from the tip hits a water volume. While the line is in water
 * and no fish is targeted, a countdown runs, after which the nearest fish is told to move to the
 * line end. The public OnBite turns an in-range fish into a two-second bite window. During that
 * window an attack press lands the fish with a 76 percent chance, animates the catch and adds a
 * "raw_sea_bream" item to the inventory; otherwise the bite fails and a new random wait begins.
 */
using Controllers;
using Controllers.World.Base;
using Controllers.World.Underwater;
using Controllers.World.Water;
using UnityEngine;
// ReSharper disable SuggestVarOrType_SimpleTypes

namespace Models.PlayerItems.ItemControllers
{
    public class RodItemController : BaseItemController
    {
        /// <summary>
        /// The first search waits 5 seconds of in-water time; later waits are random, between 3 and
        /// 15 seconds.
        /// </summary>
        private float _findFishTimer = 5f;
        private Transform _fishingRodEnd;
        private LineRenderer _rope;

        /// <summary>
        /// While positive, the water checks in LateUpdate are skipped; a miss sets it to 1 second.
        /// </summary>
        private float _refreshTimer;
        private bool _hasBite;
        private FishController _targetFish;
        private RaycastHit _hit;

        /// <summary>
        /// End point of the rope, recomputed every LateUpdate; it is also where the fish is sent
        /// and where a caught fish is held.
        /// </summary>
        public Vector3 PrevInWaterPos { get; set; }

        protected override void OnControllerEnable()
        {
            base.OnControllerEnable();
            GameManager.DataManager.MainGameLogic.LevelManager.Player.PlayerUiController.GameScreenView
                .SetScreenMode("HUD_Simple");

            // The rope and the rod end are set up only on the first enable; after that the rope is
            // only switched on and off.
            if (_rope == null)
            {
                _fishingRodEnd = HandsController.WeaponPlacer.transform;
                PrevInWaterPos = _fishingRodEnd.position + Vector3.down * 3f;
                PrepareLine();
            }

            _rope.enabled = true;

            _attackButtonView.IconSprite.spriteName = "ActionPunch";
        }

        protected override void OnItemWasSelected(ItemHolder itemHolder)
        {
            HandsController.SetAnimation(HandsAnimationType.Idle);
        }

        public override void AttackStarted()
        {
            base.AttackStarted();

            HandsController.SetAnimation(HandsAnimationType.Attack);

            // Random.Range with ints excludes 100, so the values 0 to 75 succeed: 76 out of 100.
            if (_hasBite && Random.Range(0, 100) <= 75)
            {
                // Cleared before the coroutine starts, so another press cannot begin a second
                // catch; the pending WaitBite still runs and later clears the target fish.
                _hasBite = false;
                StartCoroutine(ReleaseFish(_targetFish));
            }
        }

        public void OnBite()
        {
            // A bite counts only when the targeted fish is within 1 unit of the line end and the
            // line is still over water.
            if (_targetFish != null && (_targetFish.CachedTransform.position - PrevInWaterPos).magnitude <= 1f)
            {
                if (TryGetWaterHit(out _hit))
                {
                    _hasBite = true;
                    HandsController.SetAnimation(HandsAnimationType.Custom);
                    StartCoroutine(WaitBite());
                }
            }
            else
            {
                OnBiteFail();
            }
        }

        private void LateUpdate()
        {
            if (_rope != null && _rope.enabled)
            {
                // The rope is drawn to last frame's end point, before that point is recomputed
                // below.
                _rope.SetPosition(0, _fishingRodEnd.position);
                _rope.SetPosition(1, PrevInWaterPos);

                // The default end is 3 units straight down; the water surface point replaces it
                // when the check runs and hits water.
                PrevInWaterPos = _fishingRodEnd.position + Vector3.down * 3f;

                float deltaTime = Time.deltaTime;

                if (_refreshTimer <= 0f)
                {
                    if (TryGetWaterHit(out _hit))
                    {
                        PrevInWaterPos = _hit.point;

                        if (_targetFish == null)
                        {
                            // The search countdown advances only on frames where the water check
                            // runs and hits.
                            if (_findFishTimer > 0f)
                            {
                                _findFishTimer -= deltaTime;
                            }
                            else
                            {
                                FindNewFish();
                            }
                        }
                    }
                    else
                    {
                        // Off the water, the next check waits 1 second; once the timer drops to
                        // zero or below, the check runs every frame until it misses.
                        _refreshTimer = 1f;
                    }
                }
                else
                {
                    _refreshTimer -= deltaTime;
                }
            }
        }

        private void OnDestroy()
        {
            if (_rope != null)
            {
                // The rope lives on its own GameObject rather than under this one, so it is
                // destroyed explicitly here.
                Destroy(_rope.gameObject);
            }
        }

        protected override void OnControllerDisable()
        {
            base.OnControllerDisable();
            _attackButtonView.IconSprite.spriteName = string.Empty;
            _rope.enabled = false;
        }

        private bool TryGetWaterHit(out RaycastHit hitInfo)
        {
            Ray ray = new Ray(_fishingRodEnd.position, Vector3.down);
            // Physics.Raycast reports only the first collider, so anything above the water blocks
            // the hit; underwater mode also makes the check fail.
            if (Physics.Raycast(ray, out hitInfo, 3f) &&
                hitInfo.collider.GetComponent<WaterVolumeController>() != null &&
                !Player.PlayerMovementController.UnderWaterMode)
            {
                return true;
            }

            return false;
        }

        private void PrepareLine()
        {
            GameObject go = new GameObject();
            go.transform.position = Vector3.zero;
            _rope = go.AddComponent<LineRenderer>();
            // The line is grey, half transparent and 0.025 wide, using the shader found by the
            // name "Particles/Additive".
            _rope.material = new Material(Shader.Find("Particles/Additive"));

            Color color = new Color(0.3f, 0.3f, 0.3f, 0.5f);
            _rope.startColor = color;
            _rope.endColor = color;
            _rope.startWidth = 0.025f;
            _rope.endWidth = 0.025f;
        }

        private void FindNewFish()
        {
            if (GameManager.DataManager.MainGameLogic.LevelManager.TerrainResourcesManager != null)
            {
                _targetFish = GameManager.DataManager.MainGameLogic.LevelManager.TerrainResourcesManager
                    .BasicLifeFormsSpawnZonesAgregator.FindNearFish(PrevInWaterPos);

                if (_targetFish == null)
                {
                    // With no fish nearby, it waits another 3 to 15 seconds before searching
                    // again.
                    _findFishTimer = Random.Range(3f, 15f);
                }
                else
                {
                    _targetFish.MoveToRod(PrevInWaterPos);
                }
            }
        }

        private System.Collections.IEnumerator ReleaseFish(FishController fish)
        {
            // The fish is marked dead, parented to the rod end and held at the line end with -90
            // on x for about a second before it is caught.
            fish.IsDead = true;
            fish.CachedTransform.parent = _fishingRodEnd;
            fish.CachedTransform.localEulerAngles = new Vector3(-90f, 0f, 0f);

            float timerTemp = 1f;
            while (timerTemp > 0f)
            {
                fish.CachedTransform.position = PrevInWaterPos;
                timerTemp -= Time.deltaTime;
                // WaitForEndOfFrame resumes once per frame, so the loop lasts about one second of
                // frame time.
                yield return new WaitForEndOfFrame();
            }

            fish.OnCaught();
            fish.CachedTransform.localEulerAngles = new Vector3(0f, 0f, 0f);

            // Every catch yields the same "raw_sea_bream" item, whatever the fish was.
            ItemHolder fishHolder = FactoryManager.ItemHolderFactory.GetItem("raw_sea_bream");
            GameManager.DataManager.MainGameLogic.LevelManager.Player.PlayerUiController.ShowItemAddedText(fishHolder);
            GameManager.DataManager.MainGameLogic.LevelManager.Player.GlobalPlayer.InventoryController.PlayerInventory
                .AddItem(fishHolder);
        }

        private System.Collections.IEnumerator WaitBite()
        {
            // Two-second bite window that always ends in OnBiteFail; after a catch this only
            // clears leftover state.
            yield return new WaitForSeconds(2f);
            OnBiteFail();
        }

        private void OnBiteFail()
        {
            _targetFish = null;
            _findFishTimer = Random.Range(3f, 15f);
            _hasBite = false;
        }
    }
}
