/*
 * Pools arrow objects for reuse. CreateArrow hands out the first listed arrow whose IsFree is set;
 * if there is none, it instantiates the item's prefab, parents it under the shared root and adds
 * it to the list. Initialize must run first because new arrows are parented to the root it
 * creates. Arrows are never removed from the list in this class.
 */
using System.Collections.Generic;
using Models;
using Models.Items;
using UnityEngine;

namespace Controllers.WeaponControllers
{
    public class ArrowPoolController: MonoBehaviour
    {
        private GameManager _gameManager;
		private List<ArrowController> _arrowList = new List<ArrowController>();
        private GameObject _arrowsRoot;
		private Vector3 _initScaleVec;
        public void Initialize(GameManager gameManager)
        {
            _gameManager = gameManager;
            _arrowsRoot = new GameObject("ArrowsRoot");
            _arrowsRoot.transform.position = new Vector3(0, -1000, 0);
            _arrowsRoot.transform.rotation= Quaternion.identity;
        }

        
        public ArrowController CreateArrow(ItemBase itemArrow)
        {
            ArrowController retArrow = GetFreeArrowFromPool();
            if (retArrow != null)
            {
                // A reused arrow is reset to the scale recorded when the most recent arrow was
                // instantiated. The new item replaces whatever item it carried before.
                retArrow.gameObject.transform.localScale=_initScaleVec;
                retArrow.BaseArrowItem = itemArrow;
                return retArrow;
            }

            
            GameObject arrowGo = AssetResourcesManager.InstantiateFromReference(itemArrow.PrefabsProperties.Prefab);
			_initScaleVec=arrowGo.transform.localScale;
			ArrowController arrowController= arrowGo.GetComponent<ArrowController>();
			arrowController.BaseArrowItem= itemArrow;
			arrowController.SetRoot(_arrowsRoot.transform);
			_arrowList.Add(arrowController);
            return arrowController;
        }
		/// <summary>
		/// This is a linear scan that returns null when the list is empty or every arrow is busy.
		/// </summary>
		private ArrowController GetFreeArrowFromPool()
        {
            foreach (ArrowController arrow in _arrowList)
            {
                if (arrow.IsFree)
                    return arrow;
            }
            return null;
        }
    }
}
