/*
 * Shows the wheel model and enables the physics wheel that match whatever item sits in a tech
 * part's slot. Initialize subscribes UpdateState to the part's OnStateChanged event and runs it
 * once, so the view follows later slot changes by itself. OnDestroy removes that subscription and
 * lets the part clean up.
 */
using Controllers.World.Base;
using Tools;
using UnityEngine;

namespace Controllers.World.Technics.TransportCustomization
{
    public class TransportWheelController : MonoBehaviour
    {
        public GameObject WheelRoot;
        public GameObject WheelGameObject;
        public WheelCollider WheelCollider;

        /// <summary>
        /// Set by Initialize, which must run before UpdateState or OnDestroy use it.
        /// </summary>
        public TechPartController WheelData { get; private set; }

        /// <summary>
        /// The prefab name of the model now spawned, so an unchanged wheel is not rebuilt.
        /// </summary>
        private string _currentWheelPrefabName;

        public void Initialize(TechPartController wheelData)
        {
            WheelData = wheelData;
            WheelData.OnStateChanged += UpdateState;
            UpdateState();
        }

        /// <summary>
        /// With a wheel item in the slot, the model is rebuilt only when its prefab name differs
        /// from the current one: the old child is destroyed and the new one is placed at the root's
        /// origin with zero rotation. With an empty slot the model is destroyed and the name is
        /// cleared, so the next wheel is always spawned. The collider is enabled only while a wheel
        /// is present.
        /// </summary>
        public void UpdateState()
        {
            bool isWheelReady = WheelData.TechPartSlot.PlacedItem != ItemHolder.ItemHolderNull;
            if (isWheelReady)
            {
                var wheelPrefabName = WheelData.TechPartSlot.PlacedItem.Item.PrefabsProperties.Prefab;
                
                if (_currentWheelPrefabName != wheelPrefabName)
                {
                    if (WheelGameObject != null)
                    {
                        Destroy(WheelGameObject);
                    }
                    _currentWheelPrefabName = wheelPrefabName;
                    WheelGameObject = AssetResourcesManager.AddChildFromReference(WheelRoot, _currentWheelPrefabName);
                    WheelGameObject.transform.localPosition = Vector3.zero;
                    WheelGameObject.transform.localEulerAngles = Vector3.zero;
                }
            }
            else
            {           
                Destroy(WheelGameObject);
                _currentWheelPrefabName = string.Empty;
            }

            WheelCollider.enabled = isWheelReady;
        }

        private void OnDestroy()
        {
            WheelData.OnStateChanged -= UpdateState;
            WheelData.ClearOnDestroy();
        }
    }
}
