/*
 * Keeps a bounded, most-recently-used list of reference-type items: the oldest entry sits at index
 * 0, and anything added or looked up moves to the end. The public methods take mLock around the
 * list and go through the protected _Add, _Remove and _RemoveAt helpers, which raise CacheChanged
 * after each change. A cache created with size zero is inactive: its list is never allocated and
 * every public method returns early, with null from lookups.
 */
namespace QuameLor.Core
{
    using System;
    using System.Collections.Generic;
    using QuameLor.Core.Logging;

    public class LastItemsCache<T> where T : class
    {
        /// <summary>
        /// Used in place of a negative constructor size; being static and not readonly, a change to
        /// it affects only caches built afterwards.
        /// </summary>
        public static int MAXSIZE_DEFAULT = 5;

        protected readonly object mLock = new object();
        protected List<T> mCache;
        protected Int32 mMaxSize;

        public delegate void OnCacheChanged();

        bool mActive = true;

        /// <summary>
        /// A negative size selects MAXSIZE_DEFAULT, e.g. -1 gives a capacity of 5; the log line
        /// shows the size argument as passed rather than the resulting capacity.
        /// </summary>
        public LastItemsCache(Int32 size)
        {
            Active = (size != 0);
            if (Active == false)
            {
                Logger.Log(Properties.Resources.T_cache_is_not_usable, QuameLor.Core.Logging.Logger.Verbosity.DEFAULT);
            }
            else
            {
                mMaxSize = size > 0 ? size : MAXSIZE_DEFAULT;
                Logger.Log(String.Format(Properties.Resources.T_cache_1_3__with_size_3_1_has_been_created, typeof(T).Name, size), Logger.Verbosity.DEFAULT);
                mCache = new List<T>(mMaxSize);
            }
        }

        public bool Active
        {
            get { return mActive; }
            protected set { mActive = value; }
        }

        public Int32 Count { get { return mCache == null ? 0 : mCache.Count; } }

        public event OnCacheChanged CacheChanged;

        #region Protected methods - cache item manipulation

        /// <summary>
        /// CacheChanged is copied to a local before the null check so that a handler removed in
        /// between cannot lead to a null call; handlers run while the caller still holds mLock.
        /// </summary>
        protected void _Add(T obj)
        {
            mCache.Add(obj);

            OnCacheChanged cacheChanged = CacheChanged;
            if (cacheChanged != null)
            {
                cacheChanged();
            }
        }

        protected bool _Remove(T obj)
        {
            bool retVal = mCache.Remove(obj);

            OnCacheChanged cacheChanged = CacheChanged;
            if (cacheChanged != null)
            {
                cacheChanged();
            }

            return retVal;
        }

        protected void _RemoveAt(Int32 index)
        {
            mCache.RemoveAt(index);

            OnCacheChanged cacheChanged = CacheChanged;
            if (cacheChanged != null)
            {
                cacheChanged();
            }
        }

        #endregion Protected methods

        #region Public methods - add/get/remove item

        /// <summary>
        /// Duplicates are found with T's Equals: the matching entry is removed and the new object
        /// appended, so it becomes the newest and replaces the old instance. Otherwise, when full,
        /// index 0 is evicted first; e.g. with capacity 3 holding A, B, C, adding D leaves B, C, D.
        /// </summary>
        public void Add(T obj)
        {
            if (! Active)
            {
                return;
            }

            if (obj == null)
            {
                return;
            }

            lock (mLock)
            {
                // Returning right after the change stops the foreach from continuing over a list
                // that was just modified, which would throw.
                foreach (T element in mCache)
                {
                    if (element.Equals(obj))
                    {
                        if (_Remove(element))
                        {
                            _Add(obj);
                            LogCache();
                        }
                        return;
                    }
                }

                if (Count == mMaxSize)
                {
                    _RemoveAt(0);
                }

                _Add(obj);
                LogCache();
            }
        }

        /// <summary>
        /// Returns the first match, oldest first, and moves it to the end, so lookups also refresh
        /// recency; each move raises CacheChanged twice, once for the removal and once for the
        /// re-add.
        /// </summary>
        public T Get(Predicate<T> predicate)
        {
            if (! Active)
            {
                return null;
            }

            if (predicate == null)
            {
                return null;
            }

            lock (mLock)
            {
                foreach (T item in mCache)
                {
                    if (predicate(item))
                    {
                        if (_Remove(item))
                        {
                            _Add(item);
                            LogCache();
                        }
                        return item;
                    }
                }
            }
            return null;
        }

        public List<T> GetAll(Predicate<T> predicate)
        {
            if (! Active)
            {
                return null;
            }

            if (predicate == null)
            {
                return null;
            }

            lock (mLock)
            {
                // Matches are gathered first and moved afterwards because changing mCache inside
                // the first loop would invalidate its enumerator; the moved items keep their
                // relative order at the end.
                List<T> results = new List<T>();
                foreach (T item in mCache)
                {
                    if (predicate(item))
                    {
                        results.Add(item);
                    }
                }

                foreach (T item in results)
                {
                    Boolean success = this._Remove(item);
                    this._Add(item);
                }

                return results;
            }
        }

        /// <summary>
        /// Returns a copy ordered oldest to newest, which callers can iterate without holding the
        /// lock.
        /// </summary>
        public List<T> GetAllItems() {
            if (! Active) {
                return null;
            }

            lock (mLock) {
                List<T> retVal = new List<T>();
                retVal.AddRange(mCache);
                return retVal;
            }
        }

        /// <summary>
        /// Removes only the first, oldest matching item.
        /// </summary>
        public void Remove(Predicate<T> predicate)
        {
            if (! Active)
            {
                return;
            }

            if (predicate == null)
            {
                return;
            }

            lock (mLock)
            {
                foreach (T item in mCache)
                {
                    if (predicate(item))
                    {
                        bool retVal = _Remove(item);
                        LogCache();
                        return;
                    }
                }
            }
        }

        public void RemoveAll(Predicate<T> predicate)
        {
            if (! Active)
            {
                return;
            }

            if (predicate == null)
            {
                return;
            }

            lock (mLock) {
                Int32 count=0;
                // Walking backwards keeps the indices of unvisited items valid after each
                // RemoveAt; CacheChanged fires once per removed item.
                for (Int32 i = Count - 1; i >= 0; i--)
                {
                    if (predicate(mCache[i]))
                    {
                        _RemoveAt(i);
                        count++;
                    }
                }
                if (count > 0) {
                    LogCache();
                }
            }
        }

        /// <summary>
        /// Empties the list directly and raises CacheChanged once, even when the list was already
        /// empty.
        /// </summary>
        public void Clear()
        {
            if (! Active)
            {
                return;
            }

            lock (mLock) {
                mCache.Clear();

                OnCacheChanged cacheChanged = CacheChanged;
                if (cacheChanged != null)
                {
                    cacheChanged();
                }
            }
        }

        #endregion Public methods

        protected void LogCache () {
        }
	}
}
