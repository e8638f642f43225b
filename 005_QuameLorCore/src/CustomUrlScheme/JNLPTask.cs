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
    }
}
