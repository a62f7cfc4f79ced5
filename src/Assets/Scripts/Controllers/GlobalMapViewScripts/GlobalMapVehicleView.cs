/*
 * Mirrors a GlobalVehicleController on the global map. An on_manual_update message moves and
 * rotates the marker, and on_manual_destroy removes it. Position comes from
 * GlobalMapView.ToGlobalMapPosition using the vehicle's local position and current map place.
 */
using UnityEngine;
using Controllers.Map;
using Controllers.MainManagers.ModelViewEvent;

namespace Controllers.GlobalMapViewScripts
{
    public class GlobalMapVehicleView : MonoBehaviour, IModelViewSubscriber
    {
        private Transform _cachedTransform;
        private GlobalMapView _globalMapView;

        private GlobalVehicleController _vehicleDataModel;

        public void Initialize(GlobalMapView globalMapView)
        {
            _globalMapView = globalMapView;
            _cachedTransform = transform;
        }

        public void SetDataModel(GlobalVehicleController vehicleDataModel)
        {
            _vehicleDataModel = vehicleDataModel;
            _vehicleDataModel.ModelViewEventLink.Subscribe(this);
        }

        public void OnNewMessage(string type, object body = null)
        {
            if(type == "on_manual_update")
            {
                OnManualUpdate();
            }
            else if(type == "on_manual_destroy")
            {
                DestroyView();
            }
        }

        private void OnManualUpdate()
        {
            // Inactive markers skip the update, and nothing here refreshes them when they become
            // active again.
            if (gameObject.activeInHierarchy)
            {
                UpdateView();
            }
        }

        /// <summary>
        /// This can run before SetDataModel: with no model there is no link to leave, and the
        /// GameObject is still destroyed.
        /// </summary>
        public void DestroyView()
        {
            if(_vehicleDataModel != null)
            {
                _vehicleDataModel.ModelViewEventLink.Unsubscribe(this);
            }
            // Destroy takes effect at the end of the frame, after the unsubscribe above has
            // detached the view from further messages.
            GameObject.Destroy(gameObject);
        }

        private void UpdateView()
        {
            _cachedTransform.position = _globalMapView.ToGlobalMapPosition(_vehicleDataModel.LocalPosition, _vehicleDataModel.CurrentPlaceOnGlobalMap);
            _cachedTransform.localEulerAngles = _vehicleDataModel.LocalRotation;
        }
    }
}
