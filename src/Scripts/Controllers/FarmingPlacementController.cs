/*
 * Moves a placement preview to where a ray from the screen centre hits within 12 units, snaps it
 * to a grid, and tints the listed renderers green or red by whether the spot is valid. Update does
 * nothing until Init runs; after that CanPlace runs first after 0.2 s and then every 0.1 s,
 * setting IsReady and moving the object. A spot is valid on a hit named Foundation or floor when
 * PlaceOnFoundation is set, or when terrain at four corner samples lies within ObjectHeight of the
 * chosen height. FixCurrentHeight toggles locking that height.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using UnityEngine;

namespace Assets.Scripts.Controllers
{
    public class FarmingPlacementController : MonoBehaviour
    {
        /// <summary>
        /// Used both as the offset above a foundation's top and as the largest allowed terrain
        /// height difference at each corner sample.
        /// </summary>
        public float ObjectHeight;
        public bool PlaceOnFoundation;
        public List<Renderer> ChangeColorList;

        private Transform _cachedTransform;
        private bool _isInitialized;
        private float _raycastTimer = 0.2f;
        /// <summary>
        /// Starts false, so the first valid result changes no colors; renderers keep their material
        /// color until the first invalid result.
        /// </summary>
        private bool _lockedColor;

        private BoxCollider _mainCollider;
        private Vector3 _lastCalcPos;

        public bool IsReady { get; set; }
        public bool IsHeightFixed { get; set; }
        public float FixedHeight { get; set; }

        public void Init(PlayerViewController player)
        {
            _cachedTransform = transform;
            _mainCollider = GetComponent<BoxCollider>();

            IsHeightFixed = false;
            _isInitialized = true;
        }

        /// <summary>
        /// Each call toggles the lock. Locking happens only if a fresh check succeeds, and it takes
        /// the y of the last terrain-based position, because foundation placement does not update
        /// _lastCalcPos.
        /// </summary>
        public void FixCurrentHeight()
        {
                if(!IsHeightFixed)
                {
                    if (CanPlace())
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

            if (_raycastTimer <= 0.0f)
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

        private void UpdateLockedColor(bool locked)
        {
            if (_lockedColor != locked)
            {
                _lockedColor = locked;
                foreach (Renderer rend in ChangeColorList)
                {
                    // sharedMaterial edits the material asset that every renderer using it shares;
                    // only the RGB changes and the existing alpha is kept.
                    float currentAlpha = rend.sharedMaterial.color.a;
                    if (_lockedColor)
                    {
                       rend.sharedMaterial.color = new Color(0.8f, 0.1f, 0.0f, currentAlpha);
                    }
                    else
                    {
                        rend.sharedMaterial.color = new Color(0.0f, 0.8f, 0.1f, currentAlpha);
                    }
                }               
            }
        }

        private bool CanPlace()
        {
            // The preview's own collider is disabled so the ray cannot hit the preview itself.
            _mainCollider.enabled = false;
            IsReady = false;

            var pos = new Vector3(0.5f, 0.5f, 0.0f);
            Ray ray = Camera.main.ViewportPointToRay(pos);
            RaycastHit hit;

            if (Physics.Raycast(ray, out hit, 12.0f))
            {   
                const float x = 1.0f;
                const float z = 1.0f;
                const float coef = 0.2f;

                var pY = 0.0f;
                if(IsHeightFixed)
                {
                    pY = FixedHeight;
                }
                else
                {
                    // Snaps the height toward zero to a multiple of 0.2: 3.57 becomes 3.4, and
                    // -0.3 becomes -0.2 because % keeps the sign.
                    pY = hit.point.y - hit.point.y % coef;
                }
                
                if (PlaceOnFoundation)
                {
                    // The name match is case-sensitive and only runs when PlaceOnFoundation is
                    // set; on any other hit, the terrain rules below apply.
                    if (hit.transform.name.Contains("Foundation") || hit.transform.name.Contains("floor"))
                    {
                        Vector3 pos2 = hit.transform.position;                        
                        // The preview is centred on the hit object's X and Z and set ObjectHeight
                        // above the top of the hit collider's bounds.
                        pos2.y = hit.collider.bounds.center.y + (hit.collider.bounds.size.y / 2.0f) + ObjectHeight;                        
                        _cachedTransform.position = pos2;
                        _cachedTransform.localRotation = Quaternion.identity;
                        _cachedTransform.up = Vector3.up;
                        IsReady = true;
                        return true;
                    }
                }

                // X and Z are snapped toward zero to whole units; for example, 12.7 becomes 12.
                var placePos = new Vector3(hit.point.x - hit.point.x % x, pY, hit.point.z - hit.point.z % z);

                // Terrain is sampled at the four corners ±2 units around the snapped point; any
                // corner whose height differs from pY by more than ObjectHeight rejects the spot
                // and leaves the preview where it was.
                var terrainPointHeight = Terrain.activeTerrain.SampleHeight(new Vector3(placePos.x - 2.0f, placePos.y, placePos.z - 2.0f));
                if(Mathf.Abs(terrainPointHeight - pY) > ObjectHeight)
                {
                    return false;
                }
                terrainPointHeight = Terrain.activeTerrain.SampleHeight(new Vector3(placePos.x + 2.0f, placePos.y, placePos.z - 2.0f));
                if (Mathf.Abs(terrainPointHeight - pY) > ObjectHeight)
                {
                    return false;
                }
                terrainPointHeight = Terrain.activeTerrain.SampleHeight(new Vector3(placePos.x + 2.0f, placePos.y, placePos.z + 2.0f));
                if (Mathf.Abs(terrainPointHeight - pY) > ObjectHeight)
                {
                    return false;
                }
                terrainPointHeight = Terrain.activeTerrain.SampleHeight(new Vector3(placePos.x - 2.0f, placePos.y, placePos.z + 2.0f));
                if (Mathf.Abs(terrainPointHeight - pY) > ObjectHeight)
                {
                    return false;
                }

                // Set only on a terrain-based success; FixCurrentHeight reads it.
                _lastCalcPos = placePos;

                _cachedTransform.position = placePos;
                _cachedTransform.localRotation = Quaternion.identity;
                _cachedTransform.up = Vector3.up;
                IsReady = true;
                return true;             
            }
            // A miss leaves the preview's transform unchanged.
            IsReady = false;
            return false;
        }
    }

}
