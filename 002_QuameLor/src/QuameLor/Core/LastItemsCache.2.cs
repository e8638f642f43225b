using System;

using System.Collections.Generic;
using QuameLor.Core.Logging;




namespace QuameLor.Core
{
    /// <summary>
    /// <para>This Class provides functionality of storing Items with <see cref="Logger"/>+<see cref="OnCacheChanged"/> support.</para>
    /// <para>Underlying Collection is <see cref="List{T}"/> (i.e. just a Wrapper around List), where added Items are added onto the END and removed on INDEX0...</para>
    /// <para>
    /// Cache can hold up to <see cref="MAXSIZE_DEFAULT"/> Objects (if a non-positive size is given)...<br/>
    /// A size of 0 turns the cache off (<see cref="Active"/> is false).<br/>
    /// If cache Contains an Object "EQUAL" to Object to be stored, existing Object is removed and the new Object is added on END.<br/>
    /// Otherwise, if <see cref="Count"/>==<see cref="mMaxSize"/>, INDEX0 is removed, and the Object to be stored is added on END.
    /// </para>
    /// </summary>
    public class LastItemsCache<T> where T : class
    {
        #region Constructors

        /// <summary>
        /// A size of zero turns the cache off and leaves mCache null, so Count gives 0 on an
        /// inactive cache; every other public member returns first. A negative size selects
        /// MAXSIZE_DEFAULT, though the log shows the size as given.
        /// </summary>
        public LastItemsCache(int size)
        {
            Active = size != 0;

            if (!Active)
            {
                Logger.Log("CACHE OFF.", Logger.Verbosity.DEFAULT);
                return;
            }

            mMaxSize = size > 0 ? size : MAXSIZE_DEFAULT;
            Logger.Log(string.Format("CACHE ON. [ {0} ] items, custom Max Size : {1}", typeof(T).Name, size), Logger.Verbosity.DEFAULT);
            mCache = new List<T>(mMaxSize);
        }

        #endregion



        #region Members

        /// <summary>
        /// <para>DELEGATE OnChanged EVENT : This Event is invoked whenever the Cache is changed (Add, Get, Remove, Clear)</para>
        /// </summary>
        public delegate void OnCacheChanged();



        /// <summary>
        /// Read only by the constructor, so changing it affects only caches created afterwards.
        /// </summary>
        public static int MAXSIZE_DEFAULT = 5;

        protected List<T> mCache;

        protected int mMaxSize;

        /// <summary>
        /// Guards mCache in the public methods; Count reads the list without it.
        /// </summary>
        protected readonly object mLock = new object();

        /// <summary>
        /// Raised synchronously on the calling thread while mLock is held. Handlers run before the
        /// triggering call returns.
        /// </summary>
        public event OnCacheChanged CacheChanged;

        /// <summary>
        /// <para>Default VALUE : TRUE</para>
        /// </summary>
        private bool mActive = true;

        public bool Active
        {
            get { return mActive; }
            protected set { mActive = value; }
        }

        public int Count
        {
            get { return mCache == null ? 0 : mCache.Count; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Index 0 holds the least recently added or used item, and the end holds the most recent.
        /// </summary>
        protected void _Add(T item)
        {
            mCache.Add(item);
            CacheChanged?.Invoke();
        }



        protected bool _Remove(T item)
        {
            // Raises CacheChanged even when nothing was removed.
            bool result = mCache.Remove(item);
            CacheChanged?.Invoke();
            return result;
        }



        protected void _RemoveAt(int index)
        {
            mCache.RemoveAt(index);
            CacheChanged?.Invoke();

        }

        #region PUBLIC METHODS

        /// <summary>
        /// <para>Adds Object <c>item</c> on END of the list.
        /// <br/>If an Object in <see cref="mCache"/> Equals <c>item</c>, that Object is removed and <c>item</c> is added on END.
        /// <br/>Otherwise, if the cache is full, <c>INDEX0</c> is removed and <c>item</c> is stored on END.
        /// </para>
        /// </summary>
        public void Add(T item)
        {
            if (!Active)
            {
                return;
            }

            if (item == null)
            {
                return;
            }

            lock (mLock)
            {
                foreach (T cachedItem in mCache)
                {
                    // Equals decides duplicates. The stored instance is replaced by item, which
                    // moves to the end, and this path raises CacheChanged twice.
                    if (cachedItem.Equals(item))
                    {
                        if (_Remove(cachedItem))
                        {
                            _Add(item);
                            LogCache();
                        }
                        // Returns right after changing the list, because continuing the foreach
                        // after a modification would throw InvalidOperationException.
                        return;
                    }
                }

                // Count never exceeds mMaxSize, so equality is enough. With size 3 holding A, B,
                // C, adding D evicts A and leaves B, C, D.
                if (Count == mMaxSize)
                {
                    _RemoveAt(0);
                }

                _Add(item);
                LogCache();
            }
        }



        /// <summary>
        /// <para>Retrieves the first Object from Cache matching the given predicate...</para>
        /// <para>The retrieved Object is moved to END position, thus <see cref="CacheChanged"/> Event is executed.</para>
        /// </summary>
        /// <param name="predicate">A function to test each element for a condition.</param>
        /// <returns>The matching Object; Else <c>null</c></returns>
        public T Get(Predicate<T> predicate)
        {
            if (!Active)
            {
                return null;
            }

            if (predicate == null)
            {
                return null;
            }

            lock (mLock)
            {
                foreach (T currentItem in mCache)
                {
                    if (predicate.Invoke(currentItem))
                    {
                        if (_Remove(currentItem))
                        {
                            _Add(currentItem);
                            LogCache();
                        }

                        // Returning at once keeps the enumerator from running over the modified
                        // list.
                        return currentItem;
                    }
                }
            }



            return null;
        }



        /// <summary>
        /// <para>Retrieves <see cref="List{T}"/> of Objects from Cache matching the given predicate...</para>
        /// <para>All retrieved Objects are moved to END positions, thus <see cref="CacheChanged"/> Event is executed.</para>
        /// </summary>
        /// <param name="predicate">A function to test each element for a condition.</param>
        /// <returns>A <see cref="List{T}"/> of matching Objects; <c>null</c> if the cache is off or no predicate is given</returns>
        public List<T> GetAll(Predicate<T> predicate)
        {
            if (!Active)
            {
                return null;
            }

            if (predicate == null)
            {
                return null;
            }

            lock (mLock)
            {
                List<T> result = new List<T>();
                foreach (T currentItem in mCache)
                {
                    if (predicate.Invoke(currentItem))
                    {
                        result.Add(currentItem);
                    }
                }

                // Matches are moved in a second loop because changing mCache inside the first
                // foreach would throw. Their relative order is kept at the end, and each move
                // raises two CacheChanged events. With no match the result is an empty list.
                foreach (T item in result)
                {
                    _Remove(item);//add on end
                    _Add(item);
                }
                return result;
            }
        }



        /// <summary>
        /// <para>Returns a copy of ALL Cached objects.</para>
        /// </summary>
        /// <returns>ALL Cached Objects <see cref="List{T}"/></returns>
        public List<T> GetAllItems()
        {
            if (!Active)
            {
                return null;
            }

            lock (mLock)
            {
                List<T> tempList = new List<T>();
                tempList.AddRange(mCache);
                return tempList;
            }
        }



        /// <summary>
        /// <para>Removes the first Object from Cache matching the given predicate...
        /// <br/>Fires <see cref="CacheChanged"/> EVENT.</para>
        /// </summary>
        /// <param name="predicate">A function to test each element for a condition.</param>
        public void Remove(Predicate<T> predicate)
        {
            if (!Active)
            {
                return;
            }

            if (predicate == null)
            {
                return;
            }

            lock (mLock)
            {
                foreach (T currentItem in mCache)
                {
                    if (predicate.Invoke(currentItem))
                    {
                        _Remove(currentItem);
                        LogCache();
                        return;
                    }
                }
            }
        }



        /// <summary>
        /// <para>
        /// Removes all elements that match the conditions defined by the specified predicate...
        /// <br/>Fires <see cref="CacheChanged"/> EVENT for each removed element.</para>
        /// </summary>
        /// <param name="predicate">A function to test each element for a condition.</param>
        public void RemoveAll(Predicate<T> predicate)
        {
            if (!Active)
            {
                return;
            }

            if (predicate == null)
            {
                return;
            }

            lock (mLock)
            {
                int removedCount = 0;

                // Walking backwards keeps the indices of unvisited items valid after RemoveAt.
                for (int i = Count - 1; i >= 0; i--)
                {
                    if (predicate.Invoke(mCache[i]))
                    {
                        _RemoveAt(i);
                        removedCount++;
                    }
                }

                if (removedCount > 0)
                {
                    LogCache();
                }
            }
        }



        /// <summary>
        /// <para>Clears Cache [<c>mCache.Clear()</c>] and invokes <see cref="CacheChanged"/> EVENT...</para>
        /// </summary>
        public void Clear()
        {
            if (!Active)
            {
                return;
            }

            lock (mLock)
            {
                // Raises a single event, even if the cache was already empty.
                mCache.Clear();
                CacheChanged?.Invoke();
            }
        }
        #endregion
        #region Logging

        protected void LogCache()
        {
        }

        #endregion

        #endregion
    }
}
