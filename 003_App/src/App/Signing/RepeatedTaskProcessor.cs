using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using QuameLor.Core.Logging;

namespace App.Signing
{
    /// <summary>
    /// The repeated tasks mode: runs the program's own task (the arguments after the count) the
    /// given number of times one after another, each in a process of its own, without a window
    /// of this process. Arguments: the switch, the count, then the task's arguments.
    /// </summary>
    internal static class RepeatedTaskProcessor
    {
        internal static void Process(string[] args)
        {
            int count;
            if (args == null || args.Length < 3 || !int.TryParse(args[1], out count) || count < 1)
            {
                Logger.Log("RepeatedTaskProcessor: expected <switch> <count> <task arguments>", Logger.Verbosity.Normal);
                return;
            }
            string exe = Assembly.GetExecutingAssembly().Location;
            string taskArguments = string.Join(" ", args.Skip(2).Select(Quote));
            int failed = 0;
            for (int run = 1; run <= count; run++)
            {
                var startInfo = new ProcessStartInfo(exe, taskArguments) { UseShellExecute = false };
                using (var process = System.Diagnostics.Process.Start(startInfo))
                {
                    process.WaitForExit();
                    if (process.ExitCode != 0)
                        failed++;
                    Logger.Log(string.Format("RepeatedTaskProcessor: run {0}/{1} ended with {2}", run, count, process.ExitCode), Logger.Verbosity.Normal);
                }
            }
            Logger.Log(string.Format("RepeatedTaskProcessor: {0} runs, {1} failed", count, failed), Logger.Verbosity.Normal);
        }

        private static string Quote(string argument)
        {
            return argument.IndexOfAny(new[] { ' ', '\t', '"' }) < 0 ? argument : "\"" + argument.Replace("\"", "\\\"") + "\"";
        }
    }
}
