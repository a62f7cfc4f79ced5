/*
 * Moves a placement preview to a snapped spot under the screen centre and tints it red or green by
 * whether that spot is valid. After Init, Update runs CanPlace after 0.2 s and then every 0.1 s.
 * CanPlace both validates and repositions the object, sets IsReady and, on the terrain path,
 * records _lastCalcPos. FixCurrentHeight toggles a height lock that CanPlace then uses instead of
 * the snapped hit height.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Controllers.Characters;
using Controllers.Characters.PlayerControllers;

namespace Controllers {
    public class FarmingPlacementController : MonoBehaviour {
        public bool IsReady { get; set; }
        public bool IsHeightFixed { get; set; }
        public float FixedHeight { get; set; }

        public float ObjectHeight;
        public bool PlaceOnFoundation;
        public List<Renderer> ChangeColorList;
        private Transform _cachedTransform;
        private bool _isInitialized;
        private bool _lockedColor = false;
        private BoxCollider _mainCollider; 
        private Vector3 _lastCalcPos;

        /// <summary>
        /// Countdown to the next placement check; it starts at 0.2 s and is reset to 0.1 s after
        /// each check.
        /// </summary>
        private float _raycastTimer = 0.2f;

        /// <summary>
        /// The player argument is not used here; until this runs, Update returns at once.
        /// </summary>
        public void Init(PlayerViewController player)
        {
            _cachedTransform = transform;
            _mainCollider = GetComponent<BoxCollider>();
            IsHeightFixed = false;
            _isInitialized = true;
        }

        /// <summary>
        /// Toggle: locking succeeds only if CanPlace passes at that moment, and it takes the y
        /// stored in _lastCalcPos; a second call unlocks without any check.
        /// </summary>
        public void FixCurrentHeight()
        {
            if(!IsHeightFixed)
            {
                if(CanPlace())
                {
                    FixedHeight = _lastCalcPos.y;
                    IsHeightFixed = true;
                }
            }
            else
            {
                IsHeightFixed = false;
            }
        }

        private void Update()
        {
            if (!_isInitialized)
            {
                return;
            }

            _raycastTimer -= Time.deltaTime;
            if (_raycastTimer <= 0)
            {
                if (CanPlace())
                {
                    UpdateLockedColor(false);
                }
                else
                {
                    UpdateLockedColor(true);
                }
                _raycastTimer = 0.1f;
            }
        }

        /// <summary>
        /// Acts only when the state changes. It writes to sharedMaterial, so the tint lands on the
        /// material shared by every renderer that uses it, and it keeps each material's current
        /// alpha.
        /// </summary>
        private void UpdateLockedColor(bool locked)
        {
            if (_lockedColor != locked)
            {
                _lockedColor = locked;
                foreach (Renderer rend in ChangeColorList)
                {
                    float opacity = rend.sharedMaterial.color.a;
                    if (_lockedColor)
                    {
                        rend.sharedMaterial.color = new Color(0.8f, 0.1f, 0, opacity);
                    }
                    else
                    {
                        rend.sharedMaterial.color = new Color(0, 0.8f, 0.1f, opacity);
                    }
                }
            }
        }

        private bool CanPlace()
        {
            // Turns off the object's own collider so the ray does not hit the preview itself.
            _mainCollider.enabled = false;
            IsReady = false;
            // Ray from the centre of the main camera's view, reaching at most 12 units.
            Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0.0f));
            RaycastHit raycastHit;
            if (Physics.Raycast(ray, out raycastHit, 12f))
            {
                float grid = 1f;
                float heightGridMult = 0.2f;
                float newHeight = 0;
                if (IsHeightFixed)
                {
                    newHeight = FixedHeight;
                }
                else
                {
                    // Snaps the hit height toward zero to a 0.2 step, e.g. y 3.47 gives 3.47 -
                    // 0.07 = 3.4; C# % keeps the sign, so -3.47 gives -3.4.
                    newHeight = raycastHit.point.y - (raycastHit.point.y % heightGridMult);
                }

                // Foundation mode: if the hit object's name contains "Foundation" or "floor", the
                // object is moved to that object's position and sits ObjectHeight above the top of
                // its collider bounds. This path skips the grid and terrain checks.
                if (PlaceOnFoundation)
                {
                    if (raycastHit.transform.name.Contains("Foundation") || raycastHit.transform.name.Contains("floor"))
                    {
                        Vector3 targPosition = raycastHit.transform.position;
                        targPosition.y = raycastHit.collider.bounds.center.y + raycastHit.collider.bounds.size.y / 2 + ObjectHeight;
                        _cachedTransform.position = targPosition;
                        _cachedTransform.localRotation = Quaternion.identity;
                        _cachedTransform.up = Vector3.up;
                        IsReady = true;
                        return true;
                    }
                }

                // Snaps x and z to whole units the same way, e.g. x 12.7 becomes 12.
                Vector3 newPosition = new Vector3((raycastHit.point.x - (raycastHit.point.x % grid))
                        , newHeight
                        , (raycastHit.point.z - (raycastHit.point.z % grid)));
                
                float terrainHeight;
                
                // Samples the terrain at four corners 2 units out from the snapped point. If any
                // corner differs from the target height by more than ObjectHeight, placement fails
                // and the object stays where it was.
                terrainHeight = Terrain.activeTerrain.SampleHeight(new Vector3(newPosition.x - 2f, newPosition.y, newPosition.z - 2f));
                if (Mathf.Abs(terrainHeight - newHeight) > ObjectHeight)
                {
                    return false;
                }

                terrainHeight = Terrain.activeTerrain.SampleHeight(new Vector3(newPosition.x + 2f, newPosition.y, newPosition.z - 2f));
                if (Mathf.Abs(terrainHeight - newHeight) > ObjectHeight)
                {
                    return false;
                }

                terrainHeight = Terrain.activeTerrain.SampleHeight(new Vector3(newPosition.x + 2f, newPosition.y, newPosition.z + 2f));
                if (Mathf.Abs(terrainHeight - newHeight) > ObjectHeight)
                {
                    return false;
                }

                terrainHeight = Terrain.activeTerrain.SampleHeight(new Vector3(newPosition.x - 2f, newPosition.y, newPosition.z + 2f));
                if (Mathf.Abs(terrainHeight - newHeight) > ObjectHeight)
                {
                    return false;
                }
                
                _lastCalcPos = newPosition;
                _cachedTransform.position = newPosition;
                _cachedTransform.localRotation = Quaternion.identity;
                _cachedTransform.up = Vector3.up;
                IsReady = true;
                return true;
            }
            // A ray that hits nothing also clears IsReady and fails.
            IsReady = false;
            return false;
        }
    }
}
