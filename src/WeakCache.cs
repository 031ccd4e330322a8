/*
 * Holds a loaded value through a weak reference, so the garbage collector may reclaim it and Fetch
 * reloads it on demand.
 */
using System;

namespace Solitaire
{
    public class WeakCache<T>
    {
        WeakReference _cache;
        readonly Func<T> _loader;

        public WeakCache(Func<T> loader)
        {
            _cache  = null;
            _loader = loader;
        }

        public T Fetch()
        {
            if (_cache != null && _cache.IsAlive)
            {
                T c = (T)_cache.Target;
                // The target can be collected between the IsAlive check and the read, so null is
                // checked again.
                if (c != null)
                {
                    return c;
                }
            }


            T ret = _loader();
            _cache = new WeakReference(ret);
            return ret;
        }
    }
}
