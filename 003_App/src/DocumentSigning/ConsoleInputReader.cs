using System;
using System.Text;

using System.Threading;

namespace DocumentSigning
{
    /// <summary>
    /// Singleton that listens to the Console for input
    /// </summary>
    class ConsoleInputReader
    {
        // Holds the listener thead
        private static Thread listenerThread;
        // manages the input request event
        private static AutoResetEvent inputRequested;
        // manages console input
        private static AutoResetEvent inputAvailable;
        // Holds the input
        private static string input;

        // Static singleton constructor, starts the input listener
        static ConsoleInputReader()
        {
            inputRequested = new AutoResetEvent(false);
            inputAvailable = new AutoResetEvent(false);
            // A background thread does not keep the process alive while it is blocked in ReadLine.
            listenerThread = new Thread(ListenForInput);
            listenerThread.IsBackground = true;
            listenerThread.Start();
        }
        public ConsoleInputReader()
        {

        }

        // listens to console input
        private static void ListenForInput()
        {
            while (true)
            {
                // A line is read only after a request, so nothing is consumed when no caller is
                // waiting.
                inputRequested.WaitOne(); // Wait for input request
                input = Console.ReadLine(); // read input
                inputAvailable.Set(); // Signal that input is available
            }
        }


        /// <summary>
        /// gets the input info
        /// </summary>
        /// <param name="timeout">The timeout in milliseconds</param>
        /// <returns>the input</returns>
        public static string ReadLineWithTimeout(int timeout)
        {
            // Each Set wakes the listener for one ReadLine.
            inputRequested.Set();    // Signal input request
            if (inputAvailable.WaitOne(timeout))
            {
                return input;   //Input is ready
            }
            else
            {
                // When the wait times out, the listener remains blocked in ReadLine.
                throw new TimeoutException(MessageStrings.GetString(15434));
            }
        }
    }
}
