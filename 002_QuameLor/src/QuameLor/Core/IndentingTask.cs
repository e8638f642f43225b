/*
 * Runs an action on the thread pool with the caller's logger indentation, so the task's log lines
 * nest under the caller's.
 */
using System;
using System.Threading.Tasks;
using QuameLor.Core.Logging;

namespace QuameLor.Core
{
    public class IndentingTask
    {
        public static Task Run(Action action)
        {
            int indentation = Logger.GetCurrentThreadIndentation();
            Task task = Task.Run(() =>
            {
                var threadIndentationBefore = Logger.GetCurrentThreadIndentation();
                try
                {
                    Logger.SetCurrentThreadIndentation(indentation);
                    action();
                }
                finally
                {
                    // Restored even if the action throws, because pool threads are reused by later
                    // tasks.
                    Logger.SetCurrentThreadIndentation(threadIndentationBefore);
                }
            });
            return task;
        }
    }
}
