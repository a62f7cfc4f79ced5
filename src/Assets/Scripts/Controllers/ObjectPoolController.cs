/*
 * Keeps reusable IPoolObject instances in lists grouped by string key. Push stores an object,
 * optionally moves it under a PoolRoot child, notifies it and deactivates it. Pop takes the most
 * recently pushed object for that key, notifies and activates it, or returns null. Initialize must
 * run before any Push that reparents, because it creates _poolRoot. ClearAll destroys the root's
 * children and empties every list.
 */
using System.Collections.Generic;
using Models;
using UnityEngine;

namespace Controllers
{
    public class ObjectPoolController : MonoBehaviour
    {
        GameObject _poolRoot = null;

        readonly Dictionary<string, List<IPoolObject>> _pool = new Dictionary<string, List<IPoolObject>>();

        public void Initialize()
        {
            _poolRoot = new GameObject();
            _poolRoot.name = "PoolRoot";
            _poolRoot.transform.parent = gameObject.transform;
            _poolRoot.transform.localPosition = Vector3.zero;
            _poolRoot.transform.localRotation = Quaternion.identity;
        }

        public void Push(string key, IPoolObject obj, bool changeTransformParent = true)
        {
            if (!_pool.ContainsKey(key))
            {
                _pool.Add(key, new List<IPoolObject>());
            }

            _pool[key].Add(obj);

            if (changeTransformParent)
            {
                // Moves the object under PoolRoot, which uses _poolRoot created by Initialize.
                obj.GetCachedTransform().SetParent(_poolRoot.transform);
            }

            obj.OnObjectPulled();
            obj.GetCachedTransform().gameObject.SetActive(false);
        }

        public IPoolObject Pop(string key)
        {
            if (_pool.ContainsKey(key))
            {
                var items = _pool[key];

                if (items != null && items.Count > 0)
                {
                    // Taking from the end makes the pool last-in, first-out and avoids shifting
                    // the list.
                    var item = items[items.Count - 1];

                    items.RemoveAt(items.Count - 1);

                    item.OnObjectGetFromPull();
                    item.GetCachedTransform().gameObject.SetActive(true);
                    return item;
                }
            }

            return null;
        }

        public void ClearAll()
        {
            if (_poolRoot != null)
            {
                var transform = _poolRoot.transform;
                for (int i = transform.childCount - 1; i >= 0; i--)
                {
                    Destroy(transform.GetChild(i).gameObject);
                }
            }

            // Objects pushed without reparenting are not under the root, so they are dropped from
            // the lists but not destroyed.
            _pool.Clear();
        }
    }
}
