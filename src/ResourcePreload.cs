/*
 * Loads resource paths asynchronously, one at a time in queue order, and keeps the results for
 * later instantiation. Load records a placeholder and queues the path, starting the coroutine if
 * it isn't already running. Instantiate uses the stored object, falling back to a synchronous
 * Resources.Load when the path was never queued or hasn't finished loading.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Solitaire
{
    public class ResourcePreload : Singleton<ResourcePreload>
    {
        bool   _isLoading;
        Object _nowLoading;

        readonly Queue<string>               _loadQueue  = new Queue<string>(32);
        /// <summary>
        /// A null value means the path is queued or still loading, and its presence keeps Load from
        /// queuing a path twice.
        /// </summary>
        readonly Dictionary<string, Object> _loadedObjs = new Dictionary<string, Object>(16);

        /// <summary>
        /// Remembers the last successful Instantiate, so repeated spawns of one path skip the
        /// dictionary lookup.
        /// </summary>
        string _lastInstantiatedPath;
        Object _lastInstantiatedObj;

        IEnumerator CoroutineLoad()
        {
            _isLoading = true;

            while (_loadQueue.NotEmpty())
            {
                // Peek rather than Dequeue keeps the queue non-empty during the load, and
                // _isLoading stops Load from starting a second coroutine meanwhile.
                string path = _loadQueue.Peek();

                yield return R.CoroutineLoadAsync<Object>(path, obj =>
                {
                    _nowLoading = obj;
                });

                _loadQueue.Dequeue();
                _loadedObjs[path] = _nowLoading;
                _nowLoading = null;
            }

            _isLoading = false;
        }

        public void Load(string path)
        {
            if (_loadedObjs.ContainsKey(path))
            {
                return;
            }

            _loadedObjs[path] = null;
            _loadQueue.Enqueue(path);

            if (!_isLoading)
            {
                StartCoroutine(CoroutineLoad());
            }
        }

        public Object Instantiate(string path)
        {
            if (path == _lastInstantiatedPath)
            {
                return Object.Instantiate(_lastInstantiatedObj);
            }

            //preloadされてなければingeameでloadする
            Object obj;
            if (!_loadedObjs.TryGetValue(path, out obj))
            {
                Debug.LogWarning("not preloaded, add: " + path);
                obj = Resources.Load(path);
                _loadedObjs[path] = obj;
            }
            else if (obj == null)
            {
                // A pending or null entry is loaded synchronously here but not stored, so the
                // queued load can still fill it.
                obj = Resources.Load<GameObject>(path);
            }
                       

            if (obj == null)
            {
                return null;
            }
            else
            {
                _lastInstantiatedObj = obj;
                _lastInstantiatedPath = path;
                return Object.Instantiate(obj);
            }
        }

        public GameObject InstantiatePrefab(string path)
        {
            return Instantiate(path) as GameObject;
        }

        public T InstantiatePrefab<T>(string path) where T : Component
        {
            return InstantiatePrefab(path).GetComponent<T>();
        }
    }
}
