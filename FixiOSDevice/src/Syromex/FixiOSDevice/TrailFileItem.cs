/*
 * One row of the trial form's feature table: the feature, then whether the trial and the
 * registered version have it. The list draws a row's text split at tabs into its columns.
 */
namespace Syromex.FixiOSDevice
{
    public class TrailFileItem
    {
        private string content;
        private bool trial;
        private bool registered;

        public TrailFileItem(string content, bool trial, bool registered)
        {
            this.content = content;
            this.trial = trial;
            this.registered = registered;
        }

        public override string ToString()
        {
            return content + "\t" + (trial ? "√" : "×") + "\t" + (registered ? "√" : "×");
        }
    }
}
