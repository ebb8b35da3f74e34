/*
 * Implements the ProgressItem callbacks for batch runs by turning each message, range and position
 * update into a prefixed trace line; nothing is stored between calls.
 */
using System.Runtime;
using System.Windows;
using System.Windows.Controls;

namespace Rentadex.BelriTia.Revit
{
    public class BatchProgressItem : ProgressItem
    {
        /// <summary>
        /// Batch mode shows no dialog; progress goes to the trace log only.
        /// </summary>
        public override void SetMessage(string message)
        {
            System.Diagnostics.Trace.WriteLine("Batch progress: " + message);
        }

        public override void SetRange(double minValue, double maxValue)
        {
            // Both bounds use default double formatting, so 0 and 100 give "Batch progress: range
            // 0 to 100".
            System.Diagnostics.Trace.WriteLine("Batch progress: range " + minValue + " to " + maxValue);
        }

        public override void SetPosition(double value)
        {
            System.Diagnostics.Trace.WriteLine("Batch progress: " + value);
        }

        /// <summary>
        /// Each branch passes its own disposing value to the base class from a finally block, so
        /// base cleanup runs on both the true and the false path.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                try
                {
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }
    }
}
