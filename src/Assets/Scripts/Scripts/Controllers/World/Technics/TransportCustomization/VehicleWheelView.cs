/*
 * Shows one vehicle wheel from a TechPartController. It spawns the placed item's prefab under
 * WheelRoot, removes it when the slot empties, and enables the WheelCollider only while a wheel is
 * installed. Initialize subscribes to the part's state changes and refreshes at once; OnDestroy
 * removes both this subscription and the part's own.
 */
using Controllers.World.Base;
using UnityEngine;

namespace Controllers.World.Technics.TransportCustomization
{
    public class VehicleWheelView : MonoBehaviour
    {
        public GameObject WheelRoot;
        public GameObject WheelGameObject;
        public TechPartController WheelData {get; private set;}
        public WheelCollider WheelCollider;
        
        private string _currentWheelPrefabName;

        public void Initialize(TechPartController wheelData)
        {
            WheelData = wheelData;
            WheelData.OnStateChanged += UpdateState;
            UpdateState();
        }

        public void UpdateState()
        {
            bool isInstalled = WheelData.TechPartSlot.PlacedItem != ItemHolder.ItemHolderNull;
            if (isInstalled)
            {
                string wheelPrefab = WheelData.TechPartSlot.PlacedItem.Item.PrefabsProperties.Prefab;
                // The prefab is rebuilt only when its name changes, so swapping between items that
                // share a prefab keeps the existing object.
                if (_currentWheelPrefabName != wheelPrefab)
                {
                    if (WheelGameObject != null)
                    {
                        Destroy(WheelGameObject);
                    }

                    _currentWheelPrefabName = wheelPrefab;
                    WheelGameObject = AssetResourcesManager.AddChildFromReference(WheelRoot, _currentWheelPrefabName);
                    WheelGameObject.transform.localPosition = Vector3.zero;
                    WheelGameObject.transform.localEulerAngles = Vector3.zero;
                }
            }
            else
            {
                Destroy(WheelGameObject);
                // Clearing the name makes the next install spawn a prefab even if it matches the
                // one just removed.
                _currentWheelPrefabName = string.Empty;
            }

            WheelCollider.enabled = isInstalled;
        }
        
        private void OnDestroy()
        {
            if (WheelData != null)
            {
                WheelData.OnStateChanged -= UpdateState;
                WheelData.ClearOnDestroy();
            }
        }
    }
}
