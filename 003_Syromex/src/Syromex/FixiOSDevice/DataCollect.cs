/*
 * Sends usage events to Tracker.Instance, either on the caller's thread or on a thread-pool
 * thread. DataCollectSingleItem wraps the three values in a DataCollectParam so they fit through
 * the single object argument of QueueUserWorkItem.
 */
using System;
using System.Threading;

namespace Syromex.FixiOSDevice {
    class DataCollect {
        /// <summary>
        /// 数据收集_普通
        /// </summary>
        public static void DataCollectItemQueue(string Categoy, string Action) {
            Tracker.Instance.TrackEvent(Categoy, Action);
        }

        /// <summary>
        /// 数据收集_独立的数据收集
        /// </summary>
        public static void DataCollectSingleItem(string Categoy, string Action, string Label = null) {
            DataCollectParam para = new DataCollectParam(Categoy, Action, Label);
            ThreadPool.QueueUserWorkItem(dataCollectByThread, para);
        }

        /// <summary>
        /// Runs on a pool thread. An argument that is not a DataCollectParam is ignored, and any
        /// exception from tracking is swallowed, so a failed event never reaches the caller or ends
        /// the process.
        /// </summary>
        private static void dataCollectByThread(object o) {
            try
            {
                DataCollectParam para = o as DataCollectParam;
                if (para != null)
                {
                    Tracker.Instance.TrackEvent(para.Categoy, para.Action, para.Label);
                }
            }
            catch
            { }
        }
    }

    /// <summary>
    /// A read-only holder: its values are set once in the constructor, so the queued work item sees
    /// exactly what the caller passed.
    /// </summary>
    class DataCollectParam {
        private string categoy;
        public DataCollectParam(string categoy, string action, string label) {
            this.categoy = categoy;
            this.action = action;
            this.label = label;
        }

        public string Categoy {
            get { return categoy; }
        }
        private string action;
        public string Action {
            get { return action; }
        }
        private string label;
        public string Label {
            get { return label; }
        }
    }
}
