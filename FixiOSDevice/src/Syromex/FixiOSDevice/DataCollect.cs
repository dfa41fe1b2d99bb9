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
        public static void DataCollectItemQueue(string Category, string Action) {
            Tracker.Instance.TrackEvent(Category, Action);
        }

        /// <summary>
        /// 数据收集_独立的数据收集
        /// </summary>
        public static void DataCollectSingleItem(string Category, string Action, string Label = null) {
            DataCollectParam para = new DataCollectParam(Category, Action, Label);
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
                    Tracker.Instance.TrackEvent(para.Category, para.Action, para.Label);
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
        private string category;
        public DataCollectParam(string category, string action, string label) {
            this.category = category;
            this.action = action;
            this.label = label;
        }

        public string Category {
            get { return category; }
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
