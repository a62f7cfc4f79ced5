/*
 * Pools rocket objects for reuse. CreateRocket returns the first listed rocket whose IsFree is
 * set; if there is none, it instantiates the item's prefab, parents it under the RocketRoot
 * created in Initialize and adds it to the list. In both cases the passed item is assigned to
 * BaseItemRocket, so a reused rocket takes on the new item.
 */
using System.Collections.Generic;
using Models;
using Models.Items;
using UnityEngine;

namespace Controllers.WeaponControllers
{
    public class RocketPoolController: MonoBehaviour
    {
		private GameManager _gameManager;
		private List<RocketController> _rocketList = new List<RocketController>();
		private GameObject _rocketRoot;
		private Vector3 _initScaleVec;
		public void Initialize(GameManager gameManager)
		{
			_gameManager = gameManager;
            _rocketRoot = new GameObject("RocketRoot");
            _rocketRoot.transform.position = new Vector3(0, -1000, 0);
            _rocketRoot.transform.rotation = Quaternion.identity;
		}

        public RocketController CreateRocket(ItemBase itemRocket)
        {
            RocketController retRocket = GetFreeArrowFromPool();
            if (retRocket != null)
            {
                // A reused rocket is reset to the scale recorded when the most recent rocket was
                // instantiated.
                retRocket.gameObject.transform.localScale = _initScaleVec;
                retRocket.BaseItemRocket = itemRocket;
                return retRocket;
            }


            GameObject arrowGo = AssetResourcesManager.InstantiateFromReference(itemRocket.PrefabsProperties.Prefab);
            _initScaleVec = arrowGo.transform.localScale;
            RocketController rocketController = arrowGo.GetComponent<RocketController>();
            rocketController.BaseItemRocket = itemRocket;
            rocketController.SetRoot(_rocketRoot.transform);
            _rocketList.Add(rocketController);
            return rocketController;
        }

        /// <summary>
        /// This is a linear scan that returns null when the list is empty or every rocket is busy.
        /// </summary>
        private RocketController GetFreeArrowFromPool()
        {
            foreach (RocketController arrow in _rocketList)
            {
                if (arrow.IsFree)
                    return arrow;
            }
            return null;
        }
    }
}
