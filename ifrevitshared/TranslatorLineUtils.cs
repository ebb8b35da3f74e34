using System.Threading;

using Autodesk.Revit.DB;

namespace Rentadex.BelriTia.Revit
{
    /// <summary>
    /// Holds shared state for line translation that is tied to a single thread.
    /// </summary>
    public static class TranslatorLineUtils
    {
        /// <summary>
        /// Holds the thread that is created as the main application thread.
        /// All thread aware data are bound to this thread.
        /// </summary>
        private static Thread mainThread = null;
    }
}
