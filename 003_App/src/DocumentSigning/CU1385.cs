/*
 * Two abstract base types for content data: ContentItem makes subclasses implement SetEnabled and
 * exposes Ready read-only, while MediaAsset refuses editing and deletion unless a subclass
 * overrides those checks.
 */
namespace DocumentSigning
{
    public abstract class ContentItem
    {
        public string Title;
        public string Summary;
        public bool IsEnabled;
        public byte[] Data;
        /// <summary>
        /// Only subclasses can change this flag; outside code reads it through IsReady.
        /// </summary>
        protected bool Ready;
        public bool IsVisible = true;

        public abstract void SetEnabled(bool enabled);

        public bool IsReady => Ready;
    }
    public abstract class MediaAsset
    {
        public byte[] Payload;
        public string Caption;
        public string Summary;
        public bool IsLoaded;
        public bool IsSelected;
        public int Position = -1;

        public virtual bool CanEdit()
        {
            return false;
        }

        public virtual bool CanDelete()
        {
            return false;
        }
    }
}
