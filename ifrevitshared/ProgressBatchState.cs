/*
 * Switches ProgressManager's batch mode for the span of a using block and restores the previous
 * value on Dispose, so nested scopes unwind in order.
 */
using System;

namespace Rentadex.BelriTia.Revit
{
	public class ProgressBatchState : IDisposable
	{
		private bool lastState;

		public ProgressBatchState(bool _state)
		{
			lastState = ProgressManager.BatchMode;
			ProgressManager.BatchMode = _state;
		}

		protected virtual void Dispose(bool disposing)
		{
			ProgressManager.BatchMode = lastState;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
