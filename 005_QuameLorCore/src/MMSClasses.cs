/*
 * Defines records of document changes, a string holder that keeps its text AES-encrypted in
 * memory, a concurrent cache of per-certificate hardware-key flags, a message-box record and a
 * bounded most-recently-used cache. The modification classes carry only their type plus an
 * optional parameter (direction, security mode, count or format), which ToString appends to the
 * base text. EncryptedString pairs a random key version with ciphertext written in Set and read
 * back in ToString, so the two fields must always change together. LastItemsCache keeps unique
 * items in a list ordered oldest first. It evicts from the front when full, moves touched items to
 * the end under one lock and raises CacheChanged on each list change.
 */
using System;
using System.Collections.Generic;
using System.Text;
using QuameLor.Core.ClassExtensions;


namespace QuameLor.Core
{
    #region Document modifications

    public class PortfolioModification : InlineDocumentModification
    {
        public PortfolioModification()
        { }
    }

    public class RemoveAttachmentModification : InlineDocumentModification
    {
        public RemoveAttachmentModification()
        { }
    }

    public class RemovePagesModification : InlineDocumentModification
    {
        public RemovePagesModification()
        { }
    }

    /// <summary>
    /// Records a rotation to the left or right; the direction is fixed at construction and ToString
    /// appends it to the base text, e.g. base + ", Left".
    /// </summary>
    public class RotationModification : InlineDocumentModification
    {
        public enum eDirection
        {
            Left,
            Right
        };
        public eDirection Direction { get; private set; }
        public RotationModification(eDirection direction)
        {
            Direction = direction;
        }
        public override string ToString()
        {
            return base.ToString() + ", " + Direction.ToString();
        }
    }


    /// <summary>
    /// Records which DocumentSecurity mode was applied; ToString appends that mode and a closing
    /// parenthesis to the base text.
    /// </summary>
    public class SecurityModification : InlineDocumentModification
    {
        public DocumentSecurity.eMode UsedSecurityMode { get; private set; }
        public SecurityModification(DocumentSecurity.eMode usedSecurityMode)
        {
            UsedSecurityMode = usedSecurityMode;
        }
        public override string ToString()
        {
            return base.ToString() + ", " + UsedSecurityMode.ToString() + ")";
        }
    }


    /// <summary>
    /// These classes derive from DocumentModification rather than InlineDocumentModification and
    /// pass false to its constructor.
    /// </summary>
    public class AddAttachmentModification : DocumentModification
    {
        public int Count { get; private set; }
        public AddAttachmentModification(int count) : base(false)
        {
            Count = count;
        }
        public override string ToString()
        {
            // Formats as the base text, a comma and the count, e.g. base + ", 3".
            return String.Format("{0}, {1}", base.ToString(), Count);
        }
    }

    public class CompressionModification : DocumentModification
    {
        public CompressionModification() : base(false)
        { }
    }
    public class ConversionModification : DocumentModification
    {
        public string Format { get; private set; }
        public ConversionModification(string format) : base(false)
        {
            Format = format;
        }
        public override string ToString()
        {
            return base.ToString() + ", " + Util.StringOrEmpty(Format) + ")";
        }
    }

    public class OCRModification : DocumentModification
    {
        public OCRModification() : base(false) { }
    }

    public class RedactionModification : DocumentModification
    {
        public RedactionModification() : base(false) { }
    }

    public class SignModification : DocumentModification
    {
        public SignModification() : base(false)
        { }
    }

    public class SignatureRemoveModification : DocumentModification
    {
        public SignatureRemoveModification() : base(false)
        { }
    }

    public class SplitModification : DocumentModification
    {
        public SplitModification() : base(false)
        { }
    }

    public class TimestampModification : DocumentModification
    {
        public TimestampModification() : base(false)
        { }
    }
    #endregion
    #region Untested code
    /// <summary>
    /// Save passes false to the base like the other DocumentModification types and wraps the base
    /// text as "Save (...)".
    /// </summary>
    public class Save : DocumentModification
    {
        public Save() : base(false)
        { }

        public override string ToString()
        {
            return "Save (" + base.ToString() + ")";
        }
    }
    public class TempSave : Save
    {
        /// <summary>
        /// Relies on the implicit call to Save(), so it inherits both the false base argument and
        /// Save's ToString.
        /// </summary>
        public TempSave() { }
    }

    #endregion

    /// <summary>
    /// Provides encryption for strings using AES.
    /// </summary>
    public class EncryptedString
    {

        /// <summary>
        /// Version of the encryption key used to encrypt the string.
        /// </summary>
        private int mVer = 0;
        /// <summary>
        /// Encrypted content.
        /// </summary>
        private string mStr;

        /// <summary>
        /// Will set the string to be, optionally, encrypted.
        /// </summary>
        /// <param name="str">String to set.</param>
        public EncryptedString(string str)
        {
            Set(str);
        }
        ~EncryptedString()
        {
            // Zero references
            mVer = 0;
            mStr = string.Empty;
        }

        /// <summary>
        /// Will set the string to be, optionally, encrypted.
        /// </summary>
        /// <param name="str">String to set.</param>
        public void Set(string str)
        {
            // Set the version to use encryption
            mVer = str == null ? 0 : new Random().Next(2, 30);
            // Use encryption
            _Set(str);
        }
        /// <summary>
        /// Relies on mVer having been chosen by Set first: Random.Next(2, 30) yields a version from
        /// 2 to 29, or 0 for null, and the same version must later select the decryption key.
        /// </summary>
        private void _Set(string str)
        {
            // A null input is stored as null without encryption, so ToString returns null for it.
            if (str == null)
            {
                mStr = null;
                return;
            }

            // Only the returned string decides the outcome: a null result leaves mStr null, which
            // ToString later reports as null.
            string strEn = Util.EncryptAESToCompoundString(str, Util.GetKeyForVersion(mVer), false, true, out RetCodes rc);
            // The encrypted compound string is kept as its UTF-8 bytes in z-base-32 text;
            // _GetDecrypted undoes these steps in reverse order.
            mStr = strEn == null ? null : new ZBase32Encoder().Encode(Encoding.UTF8.GetBytes(strEn));
        }

        private string _GetDecrypted()
        {
            if (mStr == null)
            {
                return null;
            }

            // Decodes z-base-32 back to the UTF-8 compound string, then decrypts it with the key
            // for the stored mVer; a different version would select a different key.
            byte[] decoded = new ZBase32Encoder().Decode(mStr);
            return Util.DecryptAESToString(Encoding.UTF8.GetString(decoded), Util.GetKeyForVersion(mVer), true, out RetCodes rc);
        }

        /// <summary>
        /// Gets the decrypted string
        /// </summary>
        /// <returns>Requested string.</returns>
        public override string ToString()
        {
            // Any exception from decoding or decrypting is logged and turned into null, so callers
            // see null both for a stored null and for a failure.
            try
            {
                return _GetDecrypted();
            } catch (Exception e)
            {
                Logger.Log("EncryptedString." + e);
                return null;
            }
        }
    }

    /// <summary>
    /// Remembers, per certificate ID, whether the private key sits on a hardware device; entries
    /// stay until Clear is called.
    /// </summary>
    public class HWCertsCache
    {
        private readonly System.Collections.Concurrent.ConcurrentDictionary<string, bool> mCache;

        public HWCertsCache()
        {
            mCache = new System.Collections.Concurrent.ConcurrentDictionary<string, bool>();
        }

        public bool? GetForCertID(SBX509.TElX509Certificate cert)
        {
            string id = cert.CreateCertificateID();
            // Returns null when the ID was never set, so callers can tell an unknown certificate
            // from a cached false.
            return mCache.ContainsKey(id) ? mCache[id] : (bool?)null;
        }

        public void Set(SBX509.TElX509Certificate cert, bool privateKeyOnHWDevice)
        {
            string id = cert.CreateCertificateID();
            // The indexer adds or overwrites, so setting the same certificate twice keeps the last
            // value.
            mCache[id] = privateKeyOnHWDevice;
        }

        public void Clear()
        {
            mCache.Clear();
        }
    }

    /// <summary>
    /// Holds everything needed to show one message box later; every property is set once in the
    /// constructor.
    /// </summary>
    public class StatusMessageData
    {
        /// <summary>
        /// Time of message show
        /// </summary>
        public DateTime Date { get; private set; }
        public System.Windows.Forms.IWin32Window Parent { get; private set; }
        public string Title { get; private set; }
        public string Message { get; private set; }
        public System.Windows.Forms.MessageBoxButtons Buttons { get; private set; }
        public System.Windows.Forms.MessageBoxIcon Icon { get; private set; }
        public bool ForceShow { get; private set; }

        public StatusMessageData(System.Windows.Forms.IWin32Window parent, string title, string message, System.Windows.Forms.MessageBoxButtons buttons, System.Windows.Forms.MessageBoxIcon icon, bool forceShow)
        {
            // Local time taken when the record is created, not when the message is shown.
            Date = DateTime.Now;
            Parent = parent;
            Title = title;
            Message = message;
            Buttons = buttons;
            Icon = icon;
            ForceShow = forceShow;
        }
    }

    /// <summary>
    /// Remembers last T items, but only unique
    /// </summary>
    /// <typeparam name="T">Type of cache member</typeparam>
    public class LastItemsCache<T>
    where T : class
    {

        /// <summary>
        /// The event that happens when the contents of the cache change.
        /// </summary>
        public event OnCacheChanged CacheChanged;

        /// <summary>
        /// Delegate for the above.
        /// </summary>
        public delegate void OnCacheChanged();

        /// <summary>
        /// Capacity used when the constructor gets a negative size.
        /// </summary>
        public static int MAXSIZE_DEFAULT = 5;

        /// <summary>
        /// Guards reads and changes of mCache in the public methods; the protected helpers below
        /// take no lock and are only called here while it is held.
        /// </summary>
        protected readonly object mLock = new object();
        /// <summary>
        /// Ordered oldest first: index 0 is evicted when full, and touched items move to the end.
        /// </summary>
        protected List<T> mCache;
        protected int mMaxSize;
        private bool mActive = true;

        /// <summary>
        /// Should the cache be operational?
        /// </summary>
        public bool Active
        {
            get { return mActive; }
            protected set { mActive = value; }
        }

        public int Count
        {
            get { return mCache.Count; }
        }

        /// <summary>
        /// Size 0 turns the cache off and leaves mCache null, and the public methods that check
        /// Active then return early; a negative size falls back to MAXSIZE_DEFAULT, e.g. -1 gives a
        /// capacity of 5.
        /// </summary>
        public LastItemsCache(int size)
        {
            Active = size != 0;

            if (!Active)
            {
                Logger.Log("Cache is off.");
                return;
            }

            mMaxSize = size > 0 ? size : MAXSIZE_DEFAULT;

            Logger.Log(string.Format("Creating cache for type '{0}', size {1}.", typeof(T).Name, size));
            mCache = new List<T>(mMaxSize);
        }

        /// <summary>
        /// Each helper raises CacheChanged once per list change, so a move (remove then add) fires
        /// two events.
        /// </summary>
        protected void _Add(T obj)
        {
            mCache.Add(obj);
            CacheChanged?.Invoke();
        }

        protected bool _Remove(T obj)
        {
            bool result = mCache.Remove(obj);
            CacheChanged?.Invoke();
            return result;
        }

        protected void _RemoveAt(int index)
        {
            mCache.RemoveAt(index);
            CacheChanged?.Invoke();
        }

        public void Add(T obj)
        {
            if (!Active)
            {
                return;
            }

            if (obj == null)
            {
                return;
            }

            lock (mLock)
            {
                // On an Equals match the old entry is removed and the new object appended, making
                // it the newest; the method returns right away, so enumeration does not resume
                // over the changed list.
                foreach (T e in mCache)
                {
                    if (e.Equals(obj))
                    {
                        if (_Remove(e))
                        {
                            _Add(obj);
                            LogCache();
                        }
                        return;
                    }
                }
                // Eviction example with size 3: adding D to [A,B,C] drops A and gives [B,C,D],
                // while adding A instead only reorders to [B,C,A].
                if (Count == mMaxSize)
                {
                    _RemoveAt(0);
                }
                _Add(obj);
                LogCache();
            }
        }

        /// <summary>
        /// Gets item by predicate if present. Also reorders cache, so the item becomes the 'latest'
        /// </summary>
        /// <param name="predicate">predicate to find item</param>
        /// <returns>Item if found, default value otherwise</returns>
        public T Get(Predicate<T> predicate)
        {
            if (!Active)
            {
                return default(T);
            }

            if (predicate == null)
            {
                return default(T);
            }

            lock (mLock)
            {
                foreach (T e in mCache)
                {
                    // The first match is moved to the newest slot and returned at once, so the
                    // foreach does not continue over the altered list; no match gives null because
                    // T is a reference type.
                    if (predicate(e))
                    {
                        if (_Remove(e))
                        {
                            _Add(e);
                            LogCache();
                        }
                        return e;
                    }
                }
                return default(T);
            }
        }

        /// <summary>
        /// Gets all item by predicate if present. Also reorders cache, so the item becomes the 'latest'
        /// </summary>
        /// <param name="predicate">predicate to find item</param>
        /// <returns>Items if found, empty list default value otherwise</returns>
        public List<T> GetAll(Predicate<T> predicate)
        {
            // Returns null, not an empty list, when the cache is off or the predicate is null.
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
                var result = new List<T>();

                // Matches are collected first because the list cannot change while it is being
                // enumerated.
                foreach (T e in mCache)
                {
                    if (predicate(e))
                    {
                        result.Add(e);
                    }
                }

                // Each match then moves to the end in its current order, e.g. [A,B,C,D] with A and
                // C matching becomes [B,D,A,C], firing two CacheChanged events per match.
                foreach (T e in result)
                {
                    var res = _Remove(e);
                    _Add(e);
                }

                return result;
            }
        }

        /// <summary>
        /// Returns a copy taken under the lock, so later cache changes do not alter the returned
        /// list.
        /// </summary>
        public List<T> GetAllItems()
        {
            if (!Active)
            {
                return null;
            }

            lock (mLock)
            {
                var r = new List<T>();
                r.AddRange(mCache);
                return r;
            }
        }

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
                // Removes only the first match and returns, which also ends the enumeration before
                // it meets the shortened list.
                foreach (T e in mCache)
                {
                    if (predicate(e))
                    {
                        var res = _Remove(e);
                        LogCache();
                        return;
                    }
                }
            }
        }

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
                var removeCount = 0;

                // Walks from the end so RemoveAt only shifts items already checked; e.g. removing
                // index 2 of [A,B,C,D] leaves indices 0 and 1 in place for the remaining checks.
                for (int i = Count - 1; i >= 0; --i)
                {
                    if (predicate(mCache[i]))
                    {
                        _RemoveAt(i);
                        removeCount++;
                    }
                }

                if (removeCount > 0)
                {
                    LogCache();
                }
            }
        }

        public void Clear()
        {
            if (!Active)
            {
                return;
            }

            lock (mLock)
            {
                // Raises a single CacheChanged however many items were dropped, even when the
                // cache was already empty.
                mCache.Clear();
                CacheChanged?.Invoke();
            }
        }

        protected void LogCache()
        {
        }
    }
}
