/*
 * Stand-in for the analytics service that DataCollect reports usage events to: each event is
 * appended as one tab-separated line (time, category, action, label) to a local file, the path in
 * the environment variable FIXIOS_TRACKER_LOG or else FixiOSDevice.events.log in the temp folder.
 * Compiled into the main program (DataCollect calls it unqualified).
 */
using System;
using System.IO;

namespace Syromex.FixiOSDevice
{
    public class Tracker
    {
        private static Tracker instance = new Tracker();

        public static Tracker Instance
        {
            get { return instance; }
        }

        public string LogFile
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("FIXIOS_TRACKER_LOG");
                return string.IsNullOrEmpty(path) ? Path.Combine(Path.GetTempPath(), "FixiOSDevice.events.log") : path;
            }
        }

        public void TrackEvent(string category, string action)
        {
            TrackEvent(category, action, null);
        }

        public void TrackEvent(string category, string action, string label)
        {
            string line = string.Join("\t", DateTime.Now.ToString("s"), category, action, label ?? "");
            lock (this)
            {
                File.AppendAllText(LogFile, line + Environment.NewLine);
            }
        }
    }
}
