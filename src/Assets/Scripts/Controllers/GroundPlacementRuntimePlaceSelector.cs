/*
 * Drives a placement preview that follows the screen centre: each frame it raycasts, sets the
 * preview's position and tilt from the surface hit, and tints the template material green or red.
 * Three rays up to 5 units long, at the viewport centre and slightly below and to its left, give
 * three surface points whose offsets define a plane normal. A slope within 20 degrees of up marks
 * the spot as placeable. In grid mode, hits on construction objects are snapped to a 0.1 grid
 * relative to the hit object's position. Nothing runs until Init is called.
 */
using Controllers.Characters.PlayerControllers;
using Models;
using Models.MapConstructions;
using UnityEngine;

namespace Controllers
{
    public class GroundPlacementRuntimePlaceSelector : MonoBehaviour
    {
        public float ObjectHeight;
        public Material TemplateMaterial;
        
        private Color _okColor;
        private Color _failColor;
        private Transform _cachedTransform;
        private bool _isInitialized;
        private bool _placeIsOk;
        private float _yAngleRotation;
        private bool _gridMode = true;

        public void Init(PlayerViewController player)
        {
            _cachedTransform = transform;
            _placeIsOk = false;
            _okColor = new Color(0.1f,0.8f,0.1f, 0.7f);
            _failColor = new Color(0.8f,0.1f,0.1f, 0.7f);
            _yAngleRotation = 0;
            _isInitialized = true;
        }

        private void Update()
        {
            if(!_isInitialized)
                return;
            // All three rays must hit within 5 units; if any misses, the preview keeps its last
            // pose and validity.
            Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.50f, 0));
            Ray ray2 = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.46f, 0));
            Ray ray3 = Camera.main.ViewportPointToRay(new Vector3(0.46f, 0.50f, 0));
            RaycastHit hitInfo;
            RaycastHit hitInfo2;
            RaycastHit hitInfo3;
            if (Physics.Raycast(ray, out hitInfo, 5.0f)
                && Physics.Raycast(ray2, out hitInfo2, 5.0f)
                && Physics.Raycast(ray3, out hitInfo3, 5.0f))
            {
                var d12 = hitInfo2.point - hitInfo.point;
                var d13 = hitInfo3.point - hitInfo.point;
                // The cross product of the two offsets from the centre hit is the surface normal,
                // up to sign and length.
                Vector3 normal = Vector3.Cross(d12, d13);
                float angleZ = Vector3.Angle(normal, Vector3.up);
                _placeIsOk = angleZ < 20f && angleZ > -20f;
                // Falls back to placing the object directly on the hit point when grid mode is off
                // or the hit is not a construction object.
                if (!_gridMode || !SetGridPosition(hitInfo))
                {
                    _cachedTransform.position = new Vector3(hitInfo.point.x, hitInfo.point.y + ObjectHeight,
                        hitInfo.point.z);
                }

                _cachedTransform.up = normal;
                // In grid mode the yaw is applied as a world-space euler angle, otherwise as a
                // local one.
                Vector3 euler =
                    _gridMode ? _cachedTransform.eulerAngles : _cachedTransform.localEulerAngles;
                euler.y = _yAngleRotation;
                if (_gridMode)
                {
                    _cachedTransform.eulerAngles = euler;
                }
                else
                {
                    _cachedTransform.localEulerAngles = euler;
                }
                

                if (TemplateMaterial != null)
                {
                    TemplateMaterial.color = !_placeIsOk ? _failColor : _okColor;
                }
            }
        }

        /// <summary>
        /// Resets to 0 instead of subtracting 360, so 350 plus 15 gives 0, not 5.
        /// </summary>
        public void RotateTemplate(float angle)
        {
            _yAngleRotation += angle;
            if (_yAngleRotation >= 360)
                _yAngleRotation = 0;
        }

        public void SetGridMode(bool gridMode)
        {
            _gridMode = gridMode;
        }

        public bool CanPlaceHere()
        {
            return _placeIsOk;
        }

        /// <summary>
        /// The remainder keeps the sign of the dividend, so the point snaps toward the object's
        /// position. With the object at x = 1.0 and a hit at 1.234, the delta is -0.034 and x
        /// becomes 1.2.
        /// </summary>
        private bool SetGridPosition(RaycastHit hitInfo)
        {
            HitableReference hitableReference = hitInfo.transform.GetComponent<HitableReference>();
            if (hitableReference != null && hitableReference.HitableObject != null)
            {
                var constructionObject = hitableReference.HitableObject.GetComponent<ConstructionObject>();
                if (constructionObject != null)
                {
                    var deltaSizeX = (hitInfo.transform.position.x - hitInfo.point.x) % 0.1f;
                    var deltaSizeZ = (hitInfo.transform.position.z - hitInfo.point.z) % 0.1f;
                    
                    _cachedTransform.position = new Vector3(hitInfo.point.x + deltaSizeX, hitInfo.point.y + ObjectHeight,
                        hitInfo.point.z + deltaSizeZ);
                    return true;
                }
            }
            return false;
        }
    }
}
