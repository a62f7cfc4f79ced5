/*
 * Pairs a place marker on the global map with its GlobalMapPlace. SetDataModel stores the place
 * and GetDataModel returns it, or null before any set.
 */
using UnityEngine;
using Controllers.Map;

namespace Controllers.GlobalMapViewScripts
{
    public class GlobalMapPlaceView : MonoBehaviour
    {
        private GlobalMapView _globalMapView;

        private GlobalMapPlace _mapPlaceDataModel;


        public void Initialize(GlobalMapView globalMapView)
        {
            _globalMapView = globalMapView;
        }

        public void SetDataModel(GlobalMapPlace mapPlace)
        {
            _mapPlaceDataModel = mapPlace;
        }

        public GlobalMapPlace GetDataModel()
        {
            return _mapPlaceDataModel;
        }
    }
}
