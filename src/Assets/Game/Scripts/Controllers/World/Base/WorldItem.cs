/*
 * Makes a pooled world item the player can grab. About once a second it measures its squared
 * distance to the player and, when close, offers itself as the nearby item to the player's
 * interaction controller. Init must run first: it caches the components and the player, and until
 * then Update does nothing. A long tap puts the item in the player's hand and freezes its physics.
 * OnItemDropped restores its old parent and physics, and returning it to the pool clears its
 * holder.
 */
using System;
using Controllers.Characters.PlayerControllers;
using Models;
using Models.Interactive.Interfaces;
using Models.Items;
using UnityEngine;

namespace Controllers.World.Base
{
    public class WorldItem : MonoBehaviour, IPoolObject, ILongTapInteractive, IWorldHint
    {
        /// <summary>
        /// Set in Init from the first entry of the item's Names.
        /// </summary>
        public string ItemType { get; private set; }
        public ItemHolder ItemHolder { get; private set; }
        /// <summary>
        /// Last measured squared distance; it is not updated while the item is grabbed or inactive.
        /// </summary>
        [HideInInspector] public float SqrDistToPlayer;
        private PlayerViewController _playerViewController;
        private Action<WorldItem> _onWorldItemColled;
        private Transform _cachedTransform;
        private Collider _cachedCollider;
        private Rigidbody _cachedRigidbody;
        private float _updateTimer;
        private Transform _oldParentTransform;
        private bool _isGrabbed;
        private bool _initialized;

        public Action<WorldItem> OnWorldItemColled
        {
            get => _onWorldItemColled;
            set => _onWorldItemColled = value;
        }

        public void Init(ItemHolder itemHolder)
        {
            _playerViewController = GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player;
            // Starting at 1 delays the first distance check by about one second after Init.
            _updateTimer = 1f;
            _cachedTransform = transform;
            _cachedRigidbody = GetComponent<Rigidbody>();
            _cachedCollider = GetComponent<Collider>();
            ItemHolder = itemHolder;
            ItemType = itemHolder.Item.Names[0];
            _initialized = true;
        }

        private void Update()
        {
            if(!_initialized || _playerViewController == null) return;
            
            _updateTimer -= Time.deltaTime;
            // Throttles distance checks to about once per second, because
            // UpdateSqrDistanceToPlayer resets the timer to 1.
            if (_updateTimer <= 0)
            {
                UpdateSqrDistanceToPlayer();
            }
        }

        public void ByLongTapUse()
        {
            // Kept so that OnItemDropped can return the item to its previous parent.
            _oldParentTransform = transform.parent;
            transform.parent = _playerViewController.WorldInteractionController.InHandWorldObjectPoint.transform;
            transform.localPosition = Vector3.zero;
            if (_cachedRigidbody != null)
            {
                // A kinematic body with its collider off stays at the hand point instead of being
                // moved by physics.
                _cachedRigidbody.isKinematic = true;    
            }
            if (_cachedCollider != null)
            {
                _cachedCollider.enabled = false;    
            }
            _isGrabbed = true;
            // Cleared so a held item is no longer offered as nearby; _isGrabbed keeps later checks
            // from offering it again.
            _playerViewController.WorldInteractionController.ResetNearWorldItem(this);
            _playerViewController.PlayerEquipmentController.GrabWorldItem(this);
        }

        public void OnItemDropped()
        {
            transform.parent = _oldParentTransform;
            if (_cachedRigidbody != null)
            {
                _cachedRigidbody.isKinematic = false;    
            }

            if (_cachedCollider != null)
            {
                _cachedCollider.enabled = true;  
            }
            _isGrabbed = false;
        }

        public void OnItemCollected()
        {
            if (_onWorldItemColled != null)
            {
                _onWorldItemColled.Invoke(this);
            }
        }

        public void OnObjectPulled()
        {
            // With the holder cleared, GetHint returns empty, and Init must run again before
            // Update does any work.
            ItemHolder = ItemHolder.ItemHolderNull;
            _initialized = false;
        }

        public void OnObjectGetFromPull()
        {
            
        }

        public void UpdateSqrDistanceToPlayer()
        {
            if (gameObject.activeInHierarchy && !_isGrabbed)
            {
                SqrDistToPlayer = (_playerViewController.CachedTransform.position - _cachedTransform.position).sqrMagnitude;
                // Squared values avoid a square root; 20 means a radius of about 4.47 units. An
                // item 3 units away gives 9, so it is reported.
                if (SqrDistToPlayer < 20f)
                {
                    _playerViewController.WorldInteractionController.UpdateNearWorldItem(SqrDistToPlayer, this);
                }
            }
            
            // Reset even when the check is skipped, so inactive or grabbed items also wait a
            // second between checks.
            _updateTimer = 1;
        }

        public Transform GetCachedTransform()
        {
            return _cachedTransform;
        }
        
        public Rigidbody GetCachedRigidbody()
        {
            return _cachedRigidbody;
        }

        public string GetHint()
        {
            // Only a loose item with a real holder and item gets a localized name; otherwise the
            // hint is empty.
            if (!_isGrabbed && ItemHolder != null && ItemHolder != ItemHolder.ItemHolderNull && ItemHolder.Item != ItemBase.ItemBaseNull)
            {
                return Localization.Get(ItemHolder.Item.BaseProperties.LocalizedName);
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
