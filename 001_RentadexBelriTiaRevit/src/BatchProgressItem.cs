using System.Runtime;
using System.Windows;
using System.Windows.Controls;

namespace Rentadex.BelriTia.Revit
{
    public class BatchProgressItem : ProgressItem
    {
        /// <summary>
        /// The try blocks are empty, so both paths only pass the disposing flag on to the base
        /// class.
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
