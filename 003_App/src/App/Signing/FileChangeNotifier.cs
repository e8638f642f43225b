using System;

namespace App.Signing
{
    /// <summary>
    /// Tells the windows that the queue of pending file tasks changed (a task added or done), so
    /// the main window's activity display is brought up to date.
    /// </summary>
    internal static class FileChangeNotifier
    {
        public static event EventHandler TaskQueueStateChanged;
    }
}
