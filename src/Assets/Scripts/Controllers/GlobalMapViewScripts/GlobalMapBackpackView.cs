/*
 * Places a backpack marker on the global map from a GlobalBackpackController and removes it when
 * asked. Initialize must come before UpdateView, which turns the backpack's local position within
 * its current place into a global-map position through GlobalMapView.
 */
using UnityEngine;
using Controllers.Map;
using Controllers.World;
using Controllers.MainManagers.ModelViewEvent;

namespace Controllers.GlobalMapViewScripts
{
    public class GlobalMapBackpackView : MonoBehaviour, IModelViewSubscriber
    {
        private Transform _cachedTransform;
        private GlobalMapView _globalMapView;

        private GlobalBackpackController _backpackDataModel;

        public void Initialize(GlobalMapView globalMapView)
        {
            _globalMapView = globalMapView;
            _cachedTransform = transform;
        }

        public void SetDataModel(GlobalBackpackController backpackController)
        {
            _backpackDataModel = backpackController;
            // Subscribing routes model messages to OnNewMessage.
            _backpackDataModel.ModelViewEventLink.Subscribe(this);
        }

        public void UpdateView()
        {
            _cachedTransform.position = _globalMapView.ToGlobalMapPosition(_backpackDataModel.LocalPosition, _backpackDataModel.CurrentPlaceOnGlobalMap);
        }

        public void OnNewMessage(string type, object body = null)
        {
            if(type == "on_manual_destroy")
            {
                // The view unsubscribes before destroying itself so the link is left with no
                // subscriber whose GameObject is gone.
                _backpackDataModel.ModelViewEventLink.Unsubscribe(this);
                GameObject.Destroy(gameObject);
            }
        }
    }
}
