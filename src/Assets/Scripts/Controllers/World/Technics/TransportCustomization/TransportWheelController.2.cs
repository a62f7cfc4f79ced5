/*
 * Shows or hides a wheel's visual model and enables its collider depending on whether the wheel
 * part slot holds an item. Initialize subscribes UpdateState to the part's OnStateChanged event
 * and runs it once. OnDestroy unsubscribes and then calls ClearOnDestroy on the part.
 */
using Assets.Scripts.Controllers.World.Base;
using UnityEngine;

namespace Assets.Scripts.Controllers.World.Technics.TransportCustomization
{
    public class TransportWheelController : MonoBehaviour
    {
        public GameObject WheelRoot;
        public GameObject WheelGameObject;
        public WheelCollider WheelCollider;
        private string _currentWheelPrefabName;

        public TechPartController WheelData { get; private set; }

        public void Initialize(TechPartController wheelData)
        {
            WheelData = wheelData;
            WheelData.OnStateChanged += UpdateState;
            UpdateState();
        }

        public void UpdateState()
        {
            var isPlaced = WheelData.TechPartSlot.PlacedItem != ItemHolder.ItemHolderNull;

            if (isPlaced)
            {
                var spawnedItemPrefabName = WheelData.TechPartSlot.PlacedItem.Item.PrefabsProperties.Prefab;
                // Comparing prefab names avoids destroying and re-instantiating the same wheel
                // model on every state change.
                if (_currentWheelPrefabName != spawnedItemPrefabName)
                {
                    if (WheelGameObject != null)
                    {
                        Destroy(WheelGameObject);
                    }

                    _currentWheelPrefabName = spawnedItemPrefabName;
                    WheelGameObject = AssetResourcesManager.AddChildFromReference(WheelRoot, _currentWheelPrefabName);
                    WheelGameObject.transform.localPosition = Vector3.zero;
                    WheelGameObject.transform.localEulerAngles = Vector3.zero;
                }
            }
            else
            {
                // With the slot empty, the model is removed and the stored name is cleared, so the
                // next placed wheel always spawns a new model.
                Destroy(WheelGameObject);
                _currentWheelPrefabName = string.Empty;
            }

            // The collider is active only while a wheel item is placed in the slot.
            WheelCollider.enabled = isPlaced;
        }

        private void OnDestroy()
        {
            WheelData.OnStateChanged -= UpdateState;
            WheelData.ClearOnDestroy();
        }
    }
}
