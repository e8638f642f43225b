namespace QuameLor.Core.CustomUrlScheme
{
    /// <summary>
    /// Task type with no fields; it serves only to mark the kind of task.
    /// </summary>
    public class JNLPTask: CUSTask
    {
        public JNLPTask()
        {
        }

        /// <summary>
        /// A task from a link in the sign scheme, kept whole as it came.
        /// </summary>
        public JNLPTask(string link)
        {
            Link = link;
        }

        public string Link { get; private set; }
    }
}
