/*
 * Keeps a player marker on the global map in step with a GlobalPlayerController by reacting to its
 * on_manual_update messages. Initialize and SetDataModel must both run first.
 */
using UnityEngine;
using Controllers.Map;
using Controllers.MainManagers.ModelViewEvent;

namespace Controllers.GlobalMapViewScripts
{
    public class GlobalMapPlayerView : MonoBehaviour, IModelViewSubscriber
    {
        private Transform _cachedTransform;
        private GlobalMapView _globalMapView;

        private GlobalPlayerController _playerDataModel;

        public void Initialize(GlobalMapView globalMapView)
        {
            _globalMapView = globalMapView;
            _cachedTransform = transform;
        }

        public void SetDataModel(GlobalPlayerController playerController)
        {
            _playerDataModel = playerController;
            _playerDataModel.ModelViewEventLink.Subscribe(this);
        }

        public void OnNewMessage(string type, object body = null)
        {
            // Every other message type, on_manual_destroy included, is ignored, so the
            // subscription stays in place.
            if(type == "on_manual_update")
            {
                OnManualUpdate();
            }
        }

        private void OnManualUpdate()
        {
            // Updates that arrive while the marker is inactive are dropped rather than queued, so
            // the marker keeps its last position until the next message.
            if (gameObject.activeInHierarchy)
            {
                UpdateView();
            }
        }

        private void UpdateView()
        {
            _cachedTransform.position = _globalMapView.ToGlobalMapPosition(_playerDataModel.LocalPosition, _playerDataModel.CurrentPlaceOnGlobalMap);
            // Position is mapped through ToGlobalMapPosition, while rotation is copied directly as
            // local Euler angles.
            _cachedTransform.localEulerAngles = _playerDataModel.LocalRotation;
        }
    }
}
