/*
 * Drives a native progress display through an adapter that is created in the constructor.
 * SetMessage, SetRange and SetPosition pass the adapter pointer to Module1. Dispose and the
 * finalizer both free the adapter through FreeAdapter, which clears the pointer first, so freeing
 * happens once whichever runs first.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Rentadex.BelriTia.Revit
{
	public class InteractiveProgressItem : ProgressItem
    {
		public unsafe InteractiveProgressItem()
		{
			adapter = Module1.CreateProgressAdapter(true);
		}

		/// <summary>
		/// Frees the adapter if Dispose was never called.
		/// </summary>
		~InteractiveProgressItem()
		{
			Dispose(false);
		}

		public unsafe override void SetMessage(string message)
		{
			Module1.ProgressSetMessage(adapter, message);
		}

		public unsafe override void SetRange(double minValue, double maxValue)
		{
			Module1.ProgressSetRange(adapter, minValue, maxValue);
		}

		/// <summary>
		/// Moves the display to value within the range.
		/// </summary>
		public unsafe override void SetPosition(double value)
		{
			Module1.ProgressSetPosition(adapter, value);
		}

		/// <summary>
		/// Both paths free the adapter the same way; the finally blocks run the base Dispose even
		/// if freeing throws.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected unsafe override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
					FreeAdapter();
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
                    FreeAdapter();
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }

        private unsafe void FreeAdapter()
        {
            // The field is cleared before release, so a second call, such as the finalizer after
            // Dispose, finds null and does nothing.
            ProgressAdapter* current = this.adapter;
            if (current != null)
            {
                this.adapter = null;
                Module1.ReleaseDispatch((mzIDispatchC*)current);
                Module1.delete(current, 8uL);
            }
			// Keeps the object reachable until the release has finished, so the finalizer can't
			// run during this call.
			GC.KeepAlive(this);
        }

        private void ReleaseAdapter()
        {
            FreeAdapter();
		}

		/// <summary>
		/// Null after FreeAdapter; later Set calls pass that null to Module1.
		/// </summary>
		private unsafe ProgressAdapter* adapter;
    }
}
