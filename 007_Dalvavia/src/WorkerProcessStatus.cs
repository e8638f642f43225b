namespace Dalvavia
{
    /// <summary>
    /// Free worker process status.
    /// </summary>
    public enum WorkerProcessStatus
    {
        /// <summary>
        /// Process is working.
        /// </summary>
        Working = 0,
        /// <summary>
        /// Process is waiting for a command.
        /// </summary>
        WaitingForCommand = 1,
        /// <summary>
        /// Process is assigned.
        /// </summary>
        Assigned = 2,
        /// <summary>
        /// Process is waiting for exit.
        /// </summary>
        WaitingForExit = 3,
        /// <summary>
        /// Process is to exit and is not given commands any more.
        /// </summary>
        Exitting = 4
    }
}
