/*
 * Keeps iTunes from running beside a repair: ends the iTunes and iTunesHelper processes by name,
 * and once StartCheck is called, looks every two seconds and raises ItunesKilled each time it had
 * to end iTunes.
 */
using System;
using System.Diagnostics;
using System.Threading;

namespace Syromex.FixiOSDevice
{
    /// <summary>
    /// All state is static: a single System.Threading.Timer, created on the first StartCheck call,
    /// polls on a thread-pool thread. ItunesKilled subscribers are therefore called on that thread,
    /// and UI handlers must marshal the call themselves. Processes are ended one by one, so a
    /// failure on one does not stop the rest.
    /// </summary>
    public static class ItunesInspector
    {
        private const string ItunesName = "iTunes";
        private const string ItunesHelperName = "iTunesHelper";

        private static Timer checkTimer;

        public static event EventHandler ItunesKilled;

        public static bool ItunesRunning()
        {
            return Process.GetProcessesByName(ItunesName).Length > 0;
        }

        public static void KillItunes()
        {
            KillProcesses(ItunesName);
        }

        public static void KilliTunesHelperProcess()
        {
            KillProcesses(ItunesHelperName);
        }

        private static void KillProcesses(string name)
        {
            foreach (Process process in Process.GetProcessesByName(name))
            {
                try
                {
                    process.Kill();
                    // This waits up to five seconds for each process, so several processes that
                    // are slow to exit can block the caller for that long each.
                    process.WaitForExit(5000);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("KillProcesses " + name + ": " + ex.Message);
                }
            }
        }

        public static void StartCheck()
        {
            // The lock makes repeated or concurrent calls create at most one timer; every later
            // call does nothing.
            lock (typeof(ItunesInspector))
            {
                if (checkTimer == null)
                {
                    checkTimer = new Timer(Check, null, 2000, 2000);
                }
            }
        }

        private static void Check(object state)
        {
            if (ItunesRunning())
            {
                // Only iTunes is ended here, not iTunesHelper. The event fires once for each tick
                // that found iTunes running, with a null sender.
                KillItunes();
                EventHandler handler = ItunesKilled;
                if (handler != null)
                {
                    handler(null, EventArgs.Empty);
                }
            }
        }
    }
}
