/*
 * Recycles GameObjects by parking inactive ones as children of a root transform, creates new ones
 * when none are parked, and destroys returned objects once the root already holds capacity
 * children; the generic form wraps it for a component type.
 */
using System;
using UnityEngine;

namespace Solitaire
{
    public class MiniGOPool
    {
        readonly int _capacity;
        readonly Transform _root;
        readonly Func<GameObject> _creator;

        public MiniGOPool(int capacity, Transform root, Func<GameObject> creator)
        {
            _capacity = capacity;
            _root = root;
            _creator = creator;
        }

        public GameObject PullOrCreate()
        {
            // The parked count is the root's child count, and a pulled object is reactivated but
            // stays under the root until the caller moves it.
            if (_root.childCount == 0)
            {
                return _creator();
            }
            else
            {
                Transform trans = _root.GetChild(0);

                trans.SetGOActive(true);

                return trans.gameObject;
            }
        }

        public void PushOrDestroy(GameObject obj)
        {
            if (obj == null)
            {
                Debug.LogError("trying to push null obj");
                return;
            }

            // With capacity 3 and three children already parked, a fourth returned object is
            // destroyed instead of parked.
            if (_root.childCount >= _capacity)
            {
                UnityEngine.Object.Destroy(obj.gameObject);
            }
            else
            {
                obj.SetActive(false);
                obj.transform.SetParent(_root, false);
            }
        }
    }

    public class MiniGOPool<T> where T : Component
    {
        readonly MiniGOPool _pool;

        public MiniGOPool(int capacity, Transform root, Func<T> creator)
        {
            _pool = new MiniGOPool(capacity, root, () => creator().gameObject);
        }

        public T PullOrCreate()
        {
            // Every pooled object must carry T, or GetComponent returns null here.
            return _pool.PullOrCreate().GetComponent<T>();
        }

        public void PushOrDestroy(T obj)
        {
            _pool.PushOrDestroy(obj.gameObject);
        }
    }
}
