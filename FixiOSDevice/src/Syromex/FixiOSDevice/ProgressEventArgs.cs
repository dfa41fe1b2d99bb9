/*
 * The progress a repair run reports: the current position out of a maximum.
 */
using System;

namespace Syromex.FixiOSDevice
{
    public class ProgressEventArgs : EventArgs
    {
        private int max;
        private int position;

        public ProgressEventArgs(int max, int position)
        {
            this.max = max;
            this.position = position;
        }

        public int Max
        {
            get { return max; }
        }

        public int Position
        {
            get { return position; }
        }
    }
}
