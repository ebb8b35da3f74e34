/*
 * Lets a caller drive one progress item inside a using block; BuildSteps, for example, sets a
 * range of 0 to 5 and then moves the position one step at a time.
 */
using System;

namespace Rentadex.BelriTia.Revit
{
	/// <summary>
	/// Forwards to one progress item and disposes it when disposed itself.
	/// </summary>
	public class ProgressDisplayState : IDisposable
	{
		private ProgressItem item;

		public ProgressDisplayState(ProgressItem _item)
		{
			item = _item;
		}

		public void SetMessage(string message)
		{
			item.SetMessage(message);
		}

		public void SetRange(double minValue, double maxValue)
		{
			item.SetRange(minValue, maxValue);
		}

		public void SetPosition(double value)
		{
			item.SetPosition(value);
		}

		protected virtual void Dispose(bool disposing)
		{
			// A null item is skipped here, but the set calls would still throw on it.
			if (disposing && item != null)
			{
				item.Dispose();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
