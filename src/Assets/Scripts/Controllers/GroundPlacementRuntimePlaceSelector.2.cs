/*
 * Moves a placement preview each frame onto the surface under the screen centre, tilts it to match
 * that surface, and tints it green or red depending on the slope. Update does nothing until Init
 * has cached the transform, taken the child renderer's material and set up the two colours. The
 * surface normal comes from three short raycasts. In grid mode the position snaps to a 0.1-unit
 * spacing on construction objects. RotateTemplate and SetGridMode only change state, which the
 * next Update applies. CanPlaceHere returns the result of the last slope check.
 */
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Controllers.World;
using Assets.Scripts.Models;
using Assets.Scripts.Models.MapConstructions;
using Assets.Scripts.UI.Windows;
using Assets.Scripts.UI.Windows.NotificationWindows;
using UnityEngine;

namespace Assets.Scripts.Controllers
{
    public class GroundPlacementRuntimePlaceSelector : MonoBehaviour
    {
        /// <summary>
        /// Vertical offset added to the hit point's y, so the preview sits above the surface
        /// instead of inside it.
        /// </summary>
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
            // Renderer.material returns this renderer's own material instance, so recolouring it
            // affects only this preview.
            TemplateMaterial = GetComponentInChildren<Renderer>().material;

            _placeIsOk = false;

            // Both colours use 0.7 alpha, so the preview stays partly see-through.
            _okColor = new Color(0.1f, 0.8f, 0.1f, 0.7f);
            _failColor = new Color(0.8f, 0.1f, 0.1f, 0.7f);
            _yAngleRotation = 0;
            _isInitialized = true;
        }

        private void Update()
        {
            if (!_isInitialized)
                return;

            // The rays start at the viewport centre, 4% below it and 4% left of it. If any of them
            // misses within 5 units, the preview keeps its last position, tint and placement flag.
            Ray testPoint1 = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
            Ray testPoint2 = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.46f, 0));
            Ray testPoint3 = Camera.main.ViewportPointToRay(new Vector3(0.46f, 0.5f, 0));

            RaycastHit hit1;
            RaycastHit hit2;
            RaycastHit hit3;
            if (Physics.Raycast(testPoint1, out hit1, 5.0f)
                && Physics.Raycast(testPoint2, out hit2, 5.0f)
                && Physics.Raycast(testPoint3, out hit3, 5.0f))
            {
                Vector3 v1 = hit2.point - hit1.point;
                Vector3 v2 = hit3.point - hit1.point;

                // The cross product of the two offsets between hit points is the surface normal.
                // Its angle to world up decides placement.
                Vector3 perpendicular = Vector3.Cross(v1, v2);

                float angle = Vector3.Angle(perpendicular, Vector3.up);
                // Vector3.Angle returns a value from 0 to 180, so the test reduces to an angle
                // under 20 degrees. A flat floor gives 0 and passes, while a 30-degree ramp fails.
                _placeIsOk = angle < 20 && angle > -20;

                // Because the condition short-circuits, grid mode first tries SetGridPosition,
                // which sets the position itself. The raw hit point is used only when snapping
                // does not apply.
                if (!_gridMode || !SetGridPosition(hit1))
                    _cachedTransform.position = new Vector3(hit1.point.x, hit1.point.y + ObjectHeight, hit1.point.z);
                // Assigning up rewrites the whole rotation, so the stored yaw has to be applied
                // again afterwards.
                _cachedTransform.up = perpendicular;

                // Grid mode writes the yaw in world space; free mode writes it through the local
                // euler angles.
                Vector3 angles = _gridMode ? _cachedTransform.eulerAngles : _cachedTransform.localEulerAngles;
                angles.y = _yAngleRotation;
                if (_gridMode)
                    _cachedTransform.eulerAngles = angles;
                else
                    _cachedTransform.localEulerAngles = angles;

                TemplateMaterial.color = !_placeIsOk ? _failColor : _okColor;                  
            }
        }
        /// <summary>
        /// Yaw only wraps when it reaches 360 going up, and it then resets to 0 rather than keeping
        /// the excess. For example, 330 + 45 gives 0, not 15. Negative totals are not wrapped.
        /// </summary>
        public void RotateTemplate(float angle)
        {
            _yAngleRotation += angle;
            if (_yAngleRotation >= 360f)
            {
                _yAngleRotation = 0;
            }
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
        /// Snapping applies only when the hit collider has a HitableReference whose target has a
        /// ConstructionObject. Returns false otherwise, so the caller falls back to the raw point.
        /// </summary>
        private bool SetGridPosition(RaycastHit hitInfo)
        {
            var hitObject = hitInfo.transform.GetComponent<HitableReference>();
            if (hitObject != null && hitObject.HitableObject != null)
            {
                ConstructionObject hitConstruction = hitObject.HitableObject.GetComponent<ConstructionObject>();
                if (hitConstruction != null)
                {
                    // C# % keeps the sign of the dividend. For example, a collider x of 2.0 and a
                    // hit x of 1.23 give 0.77 % 0.1 ≈ 0.07, so x becomes about 1.30, on a 0.1
                    // spacing measured from the collider's position. The second offset works the
                    // same way along z.
                    float dx = (hitInfo.transform.position.x - hitInfo.point.x) % 0.1f;
                    float dy = (hitInfo.transform.position.z - hitInfo.point.z) % 0.1f;
                    _cachedTransform.position = new Vector3(hitInfo.point.x + dx, hitInfo.point.y + ObjectHeight, hitInfo.point.z + dy);
                    return true;
                }
            }
            return false;
        }
    }
}
